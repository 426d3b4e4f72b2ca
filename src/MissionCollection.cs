/*
 * Completes when the item package holds at least param of itemID, and stays completed after that
 * whatever the count. Progress reads as current count over param, e.g. "3/10". The six-argument
 * constructor leaves itemID at 0.
 */
using UnityEngine;

public class MissionCollection : Mission
{
	private int itemID;

	public MissionCollection (string description, int param, IMissionPrecondition precondition, 
		int experience, int type, int amount)
		: base (description, param, precondition, experience, type, amount)
	{
	}
	
	public MissionCollection (string description, int param, IMissionPrecondition precondition, 
		int itemID, int experience, int type, int amount)
		: base (description, param, precondition, experience, type, amount)
	{
		this.itemID = itemID;
	}
	
	public override void SetActive ()
	{
		base.SetActive ();
	}
	
	public override bool CheckComplete ()
	{
		if (IsCompleted || MonoInstance<World>.instance.itemPackage.GetItemCount (itemID) >= param)
			return true;
		return false;
	}
	
	public override void OnComplete ()
	{
		base.OnComplete ();
	}

	public override string GetProgress ()
	{
		return MonoInstance<World>.instance.itemPackage.GetItemCount (itemID).ToString () + "/" + param.ToString ();
	}
}
