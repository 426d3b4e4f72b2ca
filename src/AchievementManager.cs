/// <summary>
/// Routes each craft, block-break and kill report to every achievement of the matching subclass
/// whose id equals the reported one, adding to its count. The constructor leaves all slots null,
/// and a null slot fails the is test and is skipped. Several matching entries all advance together.
/// </summary>
public class AchievementManager
{
	public Achievement[] achievementArray;

	public AchievementManager(int count)
	{
		achievementArray = new Achievement[count];
	}

	public void AddCraftItemCount(int itemID, int count)
	{
		AddCount<AchievementFabricate>(itemID, count);
	}

	public void AddBreakedBlockCount(byte blockID, int count)
	{
		AddCount<AchievementBlockBreak>(blockID, count);
	}

	public void AddKillCount(int livingID)
	{
		AddCount<AchievementKill>(livingID, 1);
	}

	private void AddCount<T>(int id, int count) where T : Achievement
	{
		foreach (Achievement achievement in achievementArray)
		{
			if (achievement is T && achievement.id == id)
			{
				achievement.count += count;
			}
		}
	}
}
