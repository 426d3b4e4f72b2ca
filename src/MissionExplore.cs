/*
 * Completes once the player's current biome equals biomeID, and stays completed after that. The
 * description fills {0} with the biome's name instead of param. Progress is a fixed text. The
 * six-argument constructor leaves biomeID at 0.
 */
using UnityEngine;

public class MissionExplore : Mission
{
	private int biomeID;

	public MissionExplore (string description, int param, IMissionPrecondition precondition,
		int experience, int type, int money)
		: base (description, param, precondition, experience, type, money)
	{
	}
	
	public MissionExplore (string description, int param, IMissionPrecondition precondition,
		int biomeID, int experience, int type, int money)
		: base (description, param, precondition, experience, type, money)
	{
		this.biomeID = biomeID;
	}
	
	public override void SetActive ()
	{
		base.SetActive ();
	}
	
	public override bool CheckComplete ()
	{
		if (IsCompleted || MonoInstance<World>.instance.player.currentBiomeID == biomeID)
			return true;
		return false;
	}
	
	public override void OnComplete ()
	{
		base.OnComplete ();
	}
	
	public override string GetDescription ()
	{
		// Biome ids index Biome.biomeList directly.
		return string.Format (description, Biome.biomeList[biomeID].name);
	}

	public override string GetProgress ()
	{
		return "UNCHARTED";
	}
}
