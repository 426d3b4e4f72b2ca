/// <summary>
/// Chooses which skills SkillTree.GetSkills yields: the combat routes or the passives.
/// </summary>
public enum SkillType
{
	Combat,
	Passive
}
