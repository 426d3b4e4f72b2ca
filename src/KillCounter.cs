using UnityEngine;

public class KillCounter
{
	public int[] killCount = new int[19];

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
