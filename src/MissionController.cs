/*
 * Singleton that runs the mission flow each frame once the world is loaded and outside the
 * tutorial. It completes active missions whose checks pass and drops those already finished,
 * releasing their children. It then activates newly eligible missions from the topology up to
 * maxActiveMissionCount. When the list changes and the pause panel is open, its quest list is
 * refreshed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionController : MonoInstance<MissionController>
{
	public KillCounter killCounter;
	
	public int maxActiveMissionCount = 10;
	private MissionTopology missionData;
	
	private List<TopologyNode> activeMission;
	
	private List<TopologyNode> newActiveMission;
	
	public List<TopologyNode> ActivedMission {
		get { return activeMission; }
	}
	
	private new void Awake ()
	{
		base.Awake ();
		activeMission = new List<TopologyNode> ();
		newActiveMission = new List<TopologyNode> ();
		missionData = new MissionTopology ();
		killCounter = new KillCounter ();
	}
	
	public MissionTopology GetMissionData ()
	{
		return missionData;
	}
	
	public List<MissionProgressUnion> GetMissionProgress ()
	{
		return missionData.GetMissionProgress ();
	}
	
	public void SetMissionProgress (List<MissionProgressUnion> missionProgressList)
	{
		missionData.SetMissionProgress (missionProgressList);
	}
	
	void Update ()
	{
		if (!MonoInstance<World>.instance.isLoaded)
			return;
		
		if (MonoInstance<World>.instance.isTutorial)
			return;
		
		bool refreshQuest = false;
		// Walking backward lets RemoveAt run without skipping the next entry.
		for (int i = activeMission.Count - 1; i >= 0; i--) {
			if (activeMission [i].mission.CheckComplete ()) {
				activeMission [i].mission.OnComplete ();
				// IsFinished is set only by OnFinish, which this loop doesn't call, so a completed
				// but unclaimed mission stays active.
				if (activeMission [i].mission.IsFinished) {
					missionData.OnPreDelete (activeMission [i]);
					// Lowers each child's indegree so children whose parents are all finished
					// become eligible.
					activeMission [i].ReduceChildIndegree ();
					activeMission.RemoveAt (i);
					refreshQuest = true;
				}
			}
		}
		
		missionData.FindNewActiveMission (newActiveMission);
		if (newActiveMission.Count > 0) {
			for (int i = 0; i < newActiveMission.Count; i ++) {
				// Missions past the cap stay inactive and are found again by the next frame's
				// search.
				if (activeMission.Count >= maxActiveMissionCount)
					break;
				newActiveMission [i].mission.SetActive ();
				activeMission.Add (newActiveMission [i]);
			}
			newActiveMission.Clear ();
			refreshQuest = true;
		}
		
		if (refreshQuest && MonoInstance<GameSceneController>.instance.uiPause.gameObject.active)
			MonoInstance<GameSceneController>.instance.uiPause.RefreshQuests ();
	}
	
	public bool HasNotClaimed ()
	{
		// A completed mission still in the active list has not yet had its reward claimed.
		for (int i = 0; i < activeMission.Count; i ++) {
			if (activeMission [i].mission.IsCompleted)
				return true;
		}
		return false;
	}
}
