/// <summary>
/// Marks an achievement that AchievementManager.AddBreakedBlockCount advances for blocks carrying
/// its id.
/// </summary>
public class AchievementBlockBreak : Achievement
{
	public AchievementBlockBreak(string name, string description, int id, int[] rewardQuantity, MoneyType[] rewardType, int[] chip)
		: base(name, description, id, rewardQuantity, rewardType, chip) { }
}
