/*
 * A skill's value is level times valuePerLevel, and GetDescription formats it into the
 * description's {0}. For example, Mining at level 3 is 0.3, shown as "30%". IsLevelLimited holds
 * while the player's level is below limitedLevel.
 */
using UnityEngine;

//A skill of the skill tree; its effect grows by valuePerLevel with each level
public class Skill
{
	public string name;
	public int level;
	public int maxLevel;
	protected string description;
	protected int limitedLevel;
	protected float valuePerLevel;

	public Skill (string name, string description, int maxLevel, int limitedLevel, float valuePerLevel)
	{
		this.name = name;
		this.description = description;
		this.maxLevel = maxLevel;
		this.limitedLevel = limitedLevel;
		this.valuePerLevel = valuePerLevel;
	}

	public float Value {
		get { return level * valuePerLevel; }
	}

	public string GetDescription ()
	{
		return string.Format (description, Value);
	}

	public bool IsLevelLimited ()
	{
		return MonoInstance<World>.instance.player.skillManager.Level < limitedLevel;
	}

	public int GetLimitedLevel ()
	{
		return limitedLevel;
	}
}
