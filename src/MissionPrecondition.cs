/*
 * One precondition always allows activation. The other allows it once the player's skill level
 * reaches the given level. TopologyNode.IsValidToActive checks them.
 */
using UnityEngine;

public class MissionPrecondition : IMissionPrecondition
{
	public MissionPrecondition ()
	{
	}
	
	public bool CheckPrecondition ()
	{
		return true;
	}
}

public class MissionLevelPrecondition : IMissionPrecondition
{
	private int level;

	public MissionLevelPrecondition (int level)
	{
		this.level = level;
	}
	
	public bool CheckPrecondition ()
	{
		return MonoInstance<World>.instance.player.skillManager.Level >= level;
	}
}
