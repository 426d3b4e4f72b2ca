/*
 * Base mission with a format-string description, a numeric target (param), an optional
 * precondition and a reward. A mission is activated, then marked completed when a subclass's
 * CheckComplete passes. OnFinish later grants the reward, marks it finished, deactivates it and
 * saves. The base CheckComplete never succeeds. Status codes -2, -1 and 0 round-trip through
 * GetProgressStatus and SetProgress for saving.
 */
using UnityEngine;

public class Mission
{
	protected string description;
	protected int param;
	public IMissionPrecondition precondition = null;
	protected bool completed; // Well...mission complete, but mission reward is not gained
	protected bool actived;
	protected bool finished;
	protected int bonusExperience;
	protected int bonusType;
	protected int bonusAmount;

	public Mission (string description, int param, IMissionPrecondition precondition,
		int experience, int bonusType, int bonusAmount)
	{
		this.description = description;
		this.param = param;
		this.precondition = precondition;
		this.bonusExperience = experience;
		this.bonusType = bonusType;
		this.bonusAmount = bonusAmount;
		
		this.completed = this.actived = finished = false;
	}
	
	public bool IsCompleted {
		get {
			return completed;
		}
		set {
			completed = value;
		}
	}
	
	public bool IsActived {
		get {
			return actived;
		}
	}
	
	public bool IsFinished {
		get {
			return finished;
		}
		set {
			finished = value;
		}
	}
	
	public int BonusExperience {
		get {
			return bonusExperience;
		}
	}
	
	public int BonusType {
		get {
			return bonusType;
		}
	}
	
	public int BonusAmount {
		get {
			return bonusAmount;
		}
	}

	public virtual void SetActive ()
	{
		actived = true;
		// A popup shows only while the pause panel is hidden; an already completed mission shows
		// its completed notice instead of its description.
		if (!MonoInstance<GameSceneController>.instance.uiPause.gameObject.active)
		{
			if (completed) {
				MonoInstance<GameSceneController>.instance.ShowMissionCompleted (this);
			} else {
				MonoInstance<GameSceneController>.instance.ShowMissionDescription (this);
			}
		}
	}
	
	public virtual void SetInactive ()
	{
		actived = false;
	}
	
	public virtual bool CheckComplete ()
	{
		return false;
	}
	
	public virtual void OnComplete ()
	{
		// The early return makes repeated calls harmless, as the controller calls this every frame
		// while CheckComplete passes.
		if (completed)
			return;
		
		completed = true;
		// With the pause panel open the quest list is refreshed; otherwise the completed popup
		// shows.
		if (MonoInstance<GameSceneController>.instance.uiPause.gameObject.active) {
			MonoInstance<GameSceneController>.instance.uiPause.RefreshQuests();
		}
		if (!MonoInstance<GameSceneController>.instance.uiPause.gameObject.active)
			MonoInstance<GameSceneController>.instance.ShowMissionCompleted (this);
	}
	
	public virtual void OnFinish ()
	{
		if (finished)
			return;
		// bonusType 0 pays coins and 1 pays gems; any other value is treated as an item id for the
		// package.
		if (bonusType == 0)
			GlobalData.coins += bonusAmount;
		else if (bonusType == 1)
			GlobalData.gems += bonusAmount;
		else {
			if (MonoInstance<World>.instance.itemPackage.CheckPackageCapacityForAddItem (bonusType, bonusAmount) != 0) {
				MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_package_full"]);
				// Returning before finished is set leaves the reward claimable on a later call.
				return;
			}
			MonoInstance<World>.instance.itemPackage.AddItem (bonusType, bonusAmount, -1);
		}
		
		MonoInstance<GameSceneController>.instance.uiPlaying.RefreshMoney ();
		
		MonoInstance<World>.instance.player.skillManager.AddExperience (bonusExperience);
		
		finished = true;
		SetInactive ();
		GlobalDataFile.SaveData ();
	}
	
	public virtual string GetDescription ()
	{
		// The description's {0} placeholder takes param, e.g. "Kill {0}" with 5 gives "Kill 5".
		return string.Format (description, param);
	}

	public virtual string GetProgress ()
	{
		return null;
	}
	
	public virtual int GetProgressStatus ()
	{
		if (finished) {
			return -2; // Mission finished;
		} else if (completed) {
			return -1; // Mission completed, but reward not claimed.
		} else {
			return 0; // Mission didn't even complete.
		}
	}
	
	public virtual void SetProgress (int progress)
	{
		// Other values, including 0, leave both flags unchanged, so a load never clears them.
		if (progress == -2) {
			finished = completed = true;
		} else if (progress == -1) {
			completed = true;
		}
	}
}
