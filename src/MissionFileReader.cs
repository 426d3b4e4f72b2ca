/*
 * Builds the mission topology from the Mission text resource. Each line after the first becomes
 * one mission node, of the type its first column names. A second pass then links each line after
 * the root to the parent nodes it lists. Any parse or lookup failure is logged, and the method
 * returns false.
 */
using System;
using UnityEngine;

public class MissionFileReader
{
	private const string MISSION_FILE_NAME = "Mission";

	private enum MissionType
	{
		Collection,
		Kill,
		Explore,
		Portal,
		Skill
	}

	//Row i is mission i; the first row is the root, every other row names its parents (#-separated ids)
	public static bool SetMissionAttribute()
	{
		try
		{
			string[] lines = (Resources.Load(MISSION_FILE_NAME) as TextAsset).text.Trim().Split('\n');

			MissionTopology topology = MonoInstance<MissionController>.instance.GetMissionData();
			// Line i becomes node i - 1, so the first line is never read as a mission and node
			// indices follow line order.
			for (int i = 1; i < lines.Length; ++i)
			{
				string[] cols = lines[i].Trim().Split(',');

				// Commas inside a description are written as '#' because ',' separates the
				// columns.
				string description = cols[1].Replace('#', ',');
				int param = Int32.Parse(cols[2]);
				int target = Int32.Parse(cols[3]);
				int level = Int32.Parse(cols[4]);
				// A level of 0 or less means the mission has no level precondition.
				IMissionPrecondition precondition = level > 0 ? new MissionLevelPrecondition(level) : null;
				int experience = Int32.Parse(cols[5]);
				int bonusType = Int32.Parse(cols[6]);
				int bonusAmount = Int32.Parse(cols[7]);

				Mission mission = null;
				// An id outside the five types leaves mission null, but a node is still added, so
				// later node indices stay aligned with lines.
				switch ((MissionType)Int32.Parse(cols[0]))
				{
				case MissionType.Collection:
					mission = new MissionCollection(description, param, precondition, target, experience, bonusType, bonusAmount);
					break;
				case MissionType.Kill:
					mission = new MissionKill(description, param, precondition, target, experience, bonusType, bonusAmount);
					break;
				case MissionType.Explore:
					mission = new MissionExplore(description, param, precondition, target, experience, bonusType, bonusAmount);
					break;
				case MissionType.Portal:
					mission = new MissionPortal(description, param, precondition, experience, bonusType, bonusAmount);
					break;
				case MissionType.Skill:
					// For skill missions the target column holds a SkillType value rather than a
					// count; portal missions take no target at all.
					mission = new MissionSkill(description, param, precondition, (SkillType)target, experience, bonusType, bonusAmount);
					break;
				}
				topology.AddNode(new TopologyNode(mission));
			}

			topology.SetRoot(topology.GetNode(0));
			for (int i = 2; i < lines.Length; ++i)
			{
				string[] parents = lines[i].Trim().Split(',')[8].Split('#');
				for (int j = 0; j < parents.Length; ++j)
				{
					topology.SetNodeTopology(topology.GetNode(Int32.Parse(parents[j])), topology.GetNode(i - 1));
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
			return false;
		}

		return true;
	}
}
