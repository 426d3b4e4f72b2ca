/*
 * MissionProgressUnion pairs a mission's id with its saved status. TopologyNode wraps a mission in
 * the dependency graph. AddChild links a child and raises its indegree, and ReduceChildIndegree
 * lowers each child's indegree once this mission is finished.
 */
using UnityEngine;
using System.Collections.Generic;

public struct MissionProgressUnion
{
	public int id;
	public int progress;

	public MissionProgressUnion (int id, int progress)
	{
		this.id = id;
		this.progress = progress;
	}
}

public class TopologyNode
{
	public Mission mission;
	public List<TopologyNode> childNodeList;
	public bool hasVisited;
	/// <summary>
	/// Number of parents not yet finished; a node can activate only at zero or below.
	/// </summary>
	private int indegree;
	
	public TopologyNode (Mission mission)
	{
		this.mission = mission;
		childNodeList = new List<TopologyNode> ();
		indegree = 0;
		hasVisited = false;
	}
	
	public void AddChild (TopologyNode childNode)
	{
		if (childNode != null) {
			childNodeList.Add (childNode);
			// Adding the same child twice counts twice.
			childNode.IncreaseIndegree ();
		}
	}
	
	private void IncreaseIndegree ()
	{
		++indegree;
	}
	
	public void ReduceIndegree ()
	{
		--indegree;
	}
	
	public void ReduceChildIndegree ()
	{
		for (int i = 0; i < childNodeList.Count; i ++) {
			childNodeList [i].ReduceIndegree ();
		}
	}
	
	public bool IsValidToActive ()
	{
		if (mission.precondition != null && !mission.precondition.CheckPrecondition())
			return false;
		// Example: a node with two parents starts at 2 and becomes eligible only after both call
		// ReduceChildIndegree.
		return indegree < 1;
	}
}
