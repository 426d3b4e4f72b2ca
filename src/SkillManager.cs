using UnityEngine;

//The player's level (from experience), skill points (one a level) and what the learned skills give
public class SkillManager
{
	public const int MAX_LEVEL = 30;
	private const int EXPERIENCE_PER_LEVEL = 100;
	//The level the skill and mount tabs need (their error messages name it)
	private const int SKILL_LEVEL_LIMIT = 0;
	private const int MOUNT_LEVEL_LIMIT = 0;
	private const int BUFF_LEVEL_COUNT = 6;

	public SkillTree skillTree = new SkillTree ();
	public int experience;
	private int level;

	//Burning, freezing and sleep by buff level: 0 for magics, 1 to 5 for the levels of the sword's enchant
	public SkillManager ()
	{
		float[] burningDamage = new float[BUFF_LEVEL_COUNT], burningDuration = new float[BUFF_LEVEL_COUNT];
		float[] frozenSpeedReduce = new float[BUFF_LEVEL_COUNT], frozenDuration = new float[BUFF_LEVEL_COUNT], sleepDuration = new float[BUFF_LEVEL_COUNT];
		for (int i = 0; i < BUFF_LEVEL_COUNT; i++) {
			burningDamage [i] = 1f + 0.5f * i;
			burningDuration [i] = 3f + i;
			frozenSpeedReduce [i] = 0.5f - 0.05f * i;
			frozenDuration [i] = 3f + i;
			sleepDuration [i] = 5f + i;
		}
		BuffAttributes.Init (burningDamage, burningDuration, frozenSpeedReduce, frozenDuration, sleepDuration);
	}

	public int Level {
		get { return level; }
	}

	public int SkillPoints {
		get { return level - skillTree.SpentPoints; }
	}

	//Experience needed to reach a level from level 0: each level needs EXPERIENCE_PER_LEVEL more than the one before
	public static int GetLevelExperience (int level)
	{
		return EXPERIENCE_PER_LEVEL * level * (level + 1) / 2;
	}

	public void AddExperience (int exp)
	{
		experience += exp;
		RefreshExperience ();
	}

	public void RefreshExperience ()
	{
		level = 0;
		while (level < MAX_LEVEL && experience >= GetLevelExperience (level + 1))
			level++;
	}

	public bool CanUseSkill ()
	{
		return level >= SKILL_LEVEL_LIMIT;
	}

	public bool CanUseMount ()
	{
		return level >= MOUNT_LEVEL_LIMIT;
	}

	public bool LevelUpSkill (Skill skill)
	{
		if (SkillPoints <= 0 || skill.level >= skill.maxLevel || skill.IsLevelLimited ())
			return false;
		CombatSkill combatSkill = skill as CombatSkill;
		if (combatSkill != null) {
			int route = skillTree.combatSkills.GetLearnableRoute (combatSkill);
			if (route < 0)
				return false;
			skillTree.combatSkills.selected = route;
		}
		skill.level++;
		return true;
	}

	public void ResetSkillTree ()
	{
		skillTree.Reset ();
	}

	public int LearnedCombatSkillCount {
		get { return skillTree.GetLearnedCount (SkillType.Combat); }
	}

	public int LearnedPassiveSkillCount {
		get { return skillTree.GetLearnedCount (SkillType.Passive); }
	}

	public float PickaxeSpeedUp {
		get { return 1f + skillTree.passiveSkills [SkillTree.MINING].Value; }
	}

	public float SawSpeedUp {
		get { return 1f + skillTree.passiveSkills [SkillTree.LOGGING].Value; }
	}

	//The chosen combat route enchants the sword: its first skill gives the ticks, its second the damage
	public EnchantType enchantType {
		get { return skillTree.combatSkills.selected < 0 ? EnchantType.None : skillTree.combatSkills.enchantTypes [skillTree.combatSkills.selected]; }
	}

	public int EnchantLevel {
		get { return skillTree.combatSkills.selected < 0 ? 0 : (int)skillTree.combatSkills.routes [skillTree.combatSkills.selected] [0].Value; }
	}

	public float EnchantDamage {
		get { return skillTree.combatSkills.selected < 0 ? 0f : skillTree.combatSkills.routes [skillTree.combatSkills.selected] [1].Value; }
	}
}
