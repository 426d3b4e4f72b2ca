/// <summary>
/// Marks an achievement that AchievementManager.AddCraftItemCount advances by the crafted count of
/// its item id.
/// </summary>
public class AchievementFabricate : Achievement
{
	public AchievementFabricate(string name, string description, int id, int[] rewardQuantity, MoneyType[] rewardType, int[] chip)
		: base(name, description, id, rewardQuantity, rewardType, chip) { }
}
