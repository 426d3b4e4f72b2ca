/// <summary>
/// A skill whose extra text shows what the next level adds, filled in with the value reached there.
/// </summary>
public class CombatSkill : Skill
{
	private string extraDescription;

	public CombatSkill (string name, string description, int maxLevel, int limitedLevel, float valuePerLevel, string extraDescription)
		: base (name, description, maxLevel, limitedLevel, valuePerLevel)
	{
		this.extraDescription = extraDescription;
	}

	//What the next level gives
	public string GetExtraDescription ()
	{
		if (level >= maxLevel)
			return string.Empty;
		// At level 2 with valuePerLevel 5, the placeholder gets 15.
		return string.Format (extraDescription, (level + 1) * valuePerLevel);
	}
}
