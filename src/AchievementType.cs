/// <summary>
/// Lists the three kinds of achievement, one per enum member.
/// </summary>
public enum AchievementType
{
	Fabricate,
	BlockBreak,
	MonsterKill
}
