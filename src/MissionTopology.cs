/*
 * Holds missions as a dependency graph. Each node's index in allNodes is its id in the save data.
 * FindNewActiveMission searches from the root, passing through finished missions to their children
 * and collecting eligible ones not yet active. GetMissionProgress and SetMissionProgress save and
 * restore non-default statuses by that id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionTopology
{
	private TopologyNode root;
	private Queue<TopologyNode> nodeQueue;
	private List<TopologyNode> allNodes;
	
	public MissionTopology ()
	{
		root = null;
		nodeQueue = new Queue<TopologyNode> ();
		allNodes = new List<TopologyNode> ();
	}
	
	public void SetRoot (TopologyNode node)
	{
		root = node;
	}

	public void AddNode (TopologyNode node)
	{
		allNodes.Add (node);
	}
	
	public void SetNodeTopology (TopologyNode parentNode, TopologyNode childNode)
	{
		parentNode.AddChild (childNode);
	}
	
	/// <summary>
	/// The id is the AddNode insertion index, the same number used in saved progress.
	/// </summary>
	public TopologyNode GetNode (int id)
	{
		return allNodes [id];
	}
	
	public void FindNewActiveMission (List<TopologyNode> missionList)
	{
		missionList.Clear ();
		nodeQueue.Clear ();
		// SetRoot must be called first; with a null root the first dequeued node can't be checked.
		nodeQueue.Enqueue (root);
		while (nodeQueue.Count > 0) {
			TopologyNode node = nodeQueue.Dequeue ();
			// A node blocked by indegree or by its precondition is not expanded, so nothing below
			// it is reached through it.
			if (node.IsValidToActive ()) {
				if (node.mission.IsFinished) {
					for (int i = 0; i < node.childNodeList.Count; i ++) {
						if (!node.childNodeList [i].hasVisited) {
							nodeQueue.Enqueue (node.childNodeList [i]);
							node.childNodeList [i].hasVisited = true;
						}
					}
				} else if (!node.mission.IsActived) {
					missionList.Add (node);
				}
			}
		}
		// Clears the flags for the next call; only nodes added with AddNode are cleared.
		for (int i = 0; i < allNodes.Count; i ++)
			allNodes [i].hasVisited = false;
	}
	
	public List<MissionProgressUnion> GetMissionProgress ()
	{
		List<MissionProgressUnion> result = new List<MissionProgressUnion> ();
		for (int i = 0; i < allNodes.Count; i ++) {
			int status = allNodes [i].mission.GetProgressStatus ();
			// Status 0 entries are left out, so those missions load with their default state.
			if (status != 0) {
				result.Add (new MissionProgressUnion (i, status));
			}
		}
		return result;
	}
	
	public void SetMissionProgress (List<MissionProgressUnion> missionProgressList)
	{
		for (int i = 0; i < missionProgressList.Count; i ++) {
			int id = missionProgressList [i].id;
			int missionProgress = missionProgressList [i].progress;
			if (id >= 0 && id < allNodes.Count) {
				allNodes [id].mission.SetProgress (missionProgress);
				if (missionProgress == -2) {
					// Releasing children on load as the controller does at runtime, e.g. status -2
					// for node 3 lowers the indegree of each of node 3's children.
					allNodes [id].ReduceChildIndegree ();
				}
			}
		}
	}
	
	public void OnPreDelete (TopologyNode node)
	{
		for (int i = 0; i < allNodes.Count; i ++) {
			// Reports the node's id to Platform.FlurryMission, found by a linear search.
			if (allNodes [i] == node)
				Platform.FlurryMission (i);
		}
	}
}
