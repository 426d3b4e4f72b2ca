/*
 * Counts kills per animal id in an array sized AnimalCreator.ANIMAL_COUNT; ids outside that range
 * throw.
 */
using UnityEngine;

public class KillCounter
{
	public int[] killCount = new int[AnimalCreator.ANIMAL_COUNT];

	public KillCounter ()
	{
	}
	
	public void AddKillCount (int id)
	{
		killCount [id] ++;
	}
	
	public int GetKillCount (int id)
	{
		return killCount [id];
	}
}
