/*
 * Counts kills of livingID made after the mission became active. SetActive snapshots the kill
 * counter as a baseline, and progress is the counter minus that baseline. For saving, partial
 * progress is stored as a negative baseline, so current minus baseline adds the saved kills back.
 */
using UnityEngine;

public class MissionKill : Mission
{
	private int livingID;
	/// <summary>
	/// Zero or above is a snapshot of the counter; a negative value is restored saved progress.
	/// </summary>
	private int alreadyKillCount;

	public MissionKill (string description, int param, IMissionPrecondition precondition,
		int experience, int type, int money)
		: base (description, param, precondition, experience, type, money)
	{
	}
	
	public MissionKill (string description, int param, IMissionPrecondition precondition,
		int livingID, int experience, int type, int money)
		: base (description, param, precondition, experience, type, money)
	{
		this.livingID = livingID;
	}
	
	public override void SetActive ()
	{
		base.SetActive ();
		// Skips the snapshot when a restored negative baseline exists, so loaded progress isn't
		// overwritten.
		if (alreadyKillCount >= 0) {
			alreadyKillCount = MonoInstance<MissionController>.instance.killCounter.GetKillCount (livingID);
		}
	}
	
	public override bool CheckComplete ()
	{
		if (IsCompleted || MonoInstance<MissionController>.instance.killCounter.GetKillCount (livingID) - alreadyKillCount >= param)
			return true;
		return false;
	}
	
	public override void OnComplete ()
	{
		base.OnComplete ();
	}
	
	public override string GetProgress ()
	{
		return (MonoInstance<MissionController>.instance.killCounter.GetKillCount (livingID) - alreadyKillCount).ToString () + "/" + param.ToString ();
	}

	public override int GetProgressStatus ()
	{
		if (finished) {
			return -2; // Mission finished;
		} else if (completed) {
			return -1; // Mission completed, but reward not claimed.
		} else {
			// Unfinished progress is saved as the raw kill count; 0 is not saved at all.
			return MonoInstance<MissionController>.instance.killCounter.GetKillCount (livingID) - alreadyKillCount;
		}
	}
	
	public override void SetProgress (int progress)
	{
		base.SetProgress (progress);
		// Example: saved 3 gives a baseline of -3; with the counter at 0 after loading, progress
		// reads 3, and two more kills make it 5.
		if (progress > 0)
			alreadyKillCount = -progress;
	}
}
