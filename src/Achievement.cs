/// <summary>
/// An achievement's definition and progress. AchievementManager adds to count whenever an event
/// matching this subclass and id is reported. The constructor stores the reward arrays and chip
/// exactly as given.
/// </summary>
public abstract class Achievement
{
	public string name;
	public string description;
	public int id;	//item, block or living id that counts toward it
	public int[] rewardQuantity;
	public MoneyType[] rewardType;
	public int[] chip;
	public int count;

	protected Achievement(string name, string description, int id, int[] rewardQuantity, MoneyType[] rewardType, int[] chip)
	{
		this.name = name;
		this.description = description;
		this.id = id;
		this.rewardQuantity = rewardQuantity;
		this.rewardType = rewardType;
		this.chip = chip;
	}
}
