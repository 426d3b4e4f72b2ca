/*
 * Builds the fixed skills: two combat routes (fire, then ice) of two skills each, and two passives
 * at the MINING and LOGGING indexes. GetSkills walks the combat skills route by route, or the
 * passives, and saved skill levels follow that order. Spent points, the reset cost and Reset all
 * count or clear skills through it.
 */
using System.Collections.Generic;

public class SkillTree
{
	public const int MINING = 0;
	public const int LOGGING = 1;
	private const int RESET_MONEY_PER_POINT = 50;

	public CombatSkillRoutes combatSkills;
	public List<Skill> passiveSkills;

	public SkillTree ()
	{
		combatSkills = new CombatSkillRoutes (new List<CombatSkill>[] {
			new List<CombatSkill> {
				new CombatSkill ("Fire Blade", "Your sword sets its target on fire (fire level {0}).", 5, 1, 1f, "Next level: fire level {0}"),
				new CombatSkill ("Flame Edge", "Your burning sword deals {0} more damage.", 5, 5, 1f, "Next level: +{0} damage")
			},
			new List<CombatSkill> {
				new CombatSkill ("Frost Blade", "Your sword freezes its target (ice level {0}).", 5, 1, 1f, "Next level: ice level {0}"),
				new CombatSkill ("Ice Edge", "Your freezing sword deals {0} more damage.", 5, 5, 1f, "Next level: +{0} damage")
			}
		}, new EnchantType[] { EnchantType.Fire, EnchantType.Ice });
		// Each passive has a max level of 5, no player-level limit, and adds 0.1 per level.
		passiveSkills = new List<Skill> {
			new Skill ("Mining", "Pickaxes dig {0:0%} faster.", 5, 0, 0.1f),
			new Skill ("Logging", "Saws cut {0:0%} faster.", 5, 0, 0.1f)
		};
	}

	public IEnumerable<Skill> GetSkills (SkillType type)
	{
		if (type == SkillType.Passive) {
			foreach (Skill skill in passiveSkills)
				yield return skill;
			yield break;
		}
		foreach (List<CombatSkill> route in combatSkills.routes)
			foreach (Skill skill in route)
				yield return skill;
	}

	public int GetLearnedCount (SkillType type)
	{
		int count = 0;
		foreach (Skill skill in GetSkills (type))
			if (skill.level > 0)
				count++;
		return count;
	}

	public int SpentPoints {
		get {
			int points = 0;
			foreach (Skill skill in GetSkills (SkillType.Combat))
				points += skill.level;
			foreach (Skill skill in GetSkills (SkillType.Passive))
				points += skill.level;
			return points;
		}
	}

	public int ResetMoney {
		// Example: 7 spent points cost 350.
		get { return SpentPoints * RESET_MONEY_PER_POINT; }
	}

	public void Reset ()
	{
		foreach (Skill skill in GetSkills (SkillType.Combat))
			skill.level = 0;
		foreach (Skill skill in GetSkills (SkillType.Passive))
			skill.level = 0;
		// -1 means no route is chosen, which SkillManager reads as no enchant and zero enchant
		// level and damage.
		combatSkills.selected = -1;
	}
}
