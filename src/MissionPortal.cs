/*
 * Completes when the number of activated portals reaches param, with progress like "2/5"; it stays
 * completed after that.
 */
using UnityEngine;

public class MissionPortal : Mission
{
	public MissionPortal (string description, int param, IMissionPrecondition precondition,
		int experience, int type, int amount)
		: base (description, param, precondition, experience, type, amount)
	{
	}
	
	public override bool CheckComplete ()
	{
		if (IsCompleted || MonoInstance<World>.instance.portalController.ActivedPortalCount >= this.param)
			return true;
		return false;
	}

	public override string GetProgress ()
	{
		return MonoInstance<World>.instance.portalController.ActivedPortalCount + "/" + this.param.ToString ();
	}
}
