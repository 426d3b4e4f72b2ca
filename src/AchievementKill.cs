/// <summary>
/// Marks an achievement that AchievementManager.AddKillCount advances by one for each kill of its
/// living id.
/// </summary>
public class AchievementKill : Achievement
{
	public AchievementKill(string name, string description, int id, int[] rewardQuantity, MoneyType[] rewardType, int[] chip)
		: base(name, description, id, rewardQuantity, rewardType, chip) { }
}
