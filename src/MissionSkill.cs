/*
 * Completes when the player's learned combat or passive skill count, chosen by skillType, reaches
 * param. It stays completed after that.
 */
using UnityEngine;

public class MissionSkill : Mission
{
	private SkillType skillType;

	public MissionSkill (string description, int param, IMissionPrecondition precondition,
		int experience, int type, int amount)
		: base (description, param, precondition, experience, type, amount)
	{
	}
	
	public MissionSkill (string description, int param, IMissionPrecondition precondition, SkillType skillType,
		int experience, int type, int amount)
		: base (description, param, precondition, experience, type, amount)
	{
		this.skillType = skillType;
	}

	public override bool CheckComplete ()
	{
		// A skillType other than Combat or Passive never completes through either count.
		if (IsCompleted || 
            (skillType == SkillType.Combat && 
            MonoInstance<World>.instance.player.skillManager.LearnedCombatSkillCount >= param) ||
            (skillType == SkillType.Passive &&
            MonoInstance<World>.instance.player.skillManager.LearnedPassiveSkillCount >= param))
				return true;
		return false;
	}

	public override string GetProgress ()
	{
		if (skillType == SkillType.Combat) {
			return MonoInstance<World>.instance.player.skillManager.LearnedCombatSkillCount + "/" + param.ToString ();
		} else {
			return MonoInstance<World>.instance.player.skillManager.LearnedPassiveSkillCount + "/" + param.ToString ();
		}
	}
}
