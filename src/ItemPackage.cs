/*
 * Slot storage is allocated once at MAX_CAPACITY (or more), so Expand only raises currentCapacity
 * and never reallocates. The search, add and remove methods scan only the first currentCapacity
 * slots. itemCountList is a running tally per item id, kept in step by SetItemEntry, AddItem,
 * RemoveItem and Clear. SwitchItem leaves it alone because the items stay in the package.
 */
using UnityEngine;

//Slots of the player's package (0..5: the hot-bar, then the bag) or of a chest; an empty slot is null
public class ItemPackage
{
	public const int DEFAULT_CAPACITY = 26;
	public const int EXPAND_COUNT = 10;
	public const int MAX_CAPACITY = 56;
	public const int MAX_OVERLAP_COUNT = 64;
	private const int EXPAND_PRICE = 10;

	public int currentCapacity;
	public int[] itemCountList = new int[Item.itemList.Length]; //Count of each item id in all slots

	private ItemPackageEntry[] entries;

	public ItemPackage() : this(DEFAULT_CAPACITY) {}

	public ItemPackage(int capacity)
	{
		currentCapacity = capacity;
		entries = new ItemPackageEntry[Mathf.Max(capacity, MAX_CAPACITY)];
	}

	private static int GetMaxOverlapCount(int id)
	{
		return Item.itemList[id].canOverlap ? MAX_OVERLAP_COUNT : 1;
	}

	public ItemPackageEntry GetItemPackageEntry(int index)
	{
		return entries[index];
	}

	public void SetItemEntry(int index, ItemPackageEntry entry, bool refreshShortPackage)
	{
		// The old entry's count is taken out of the tally before the new entry's count is added. A
		// null entry, a negative id or a count of zero or less leaves the slot empty.
		if (entries[index] != null)
			itemCountList[entries[index].id] -= entries[index].count;
		entries[index] = entry == null || entry.id < 0 || entry.count <= 0 ? null : entry;
		if (entries[index] != null)
			itemCountList[entry.id] += entry.count;
		if (refreshShortPackage)
			GameSceneController.instance.uiPlaying.RefreshShortPackage();
	}

	public int GetItemCount(int id)
	{
		return itemCountList[id];
	}

	public bool IsItemEnough(int id, int count)
	{
		return itemCountList[id] >= count;
	}

	//How many of count find no room
	public int CheckPackageCapacityForAddItem(int id, int count)
	{
		int maxCount = GetMaxOverlapCount(id);
		// Each empty slot absorbs a full stack and each same-id slot its free room. For example,
		// with stacks of 64, a slot of 60 plus one empty slot, adding 70 leaves 70 - 4 - 64 = 2
		// without room.
		for (int i = 0; i < currentCapacity && count > 0; i++)
		{
			if (entries[i] == null)
				count -= maxCount;
			else if (entries[i].id == id)
				count -= maxCount - entries[i].count;
		}
		return Mathf.Max(count, 0);
	}

	//Fills the stacks of this item, then empty slots; returns how many were added. durability < 0: a new item
	public int AddItem(int id, int count, int durability = -1)
	{
		int maxCount = GetMaxOverlapCount(id);
		int left = count;
		// The first pass tops up existing stacks and the second fills empty slots. For example,
		// with a stack of 50 and 30 more added, 14 go to that stack and 16 start a new one.
		for (int i = 0; i < currentCapacity && left > 0; i++)
		{
			if (entries[i] != null && entries[i].id == id && entries[i].count < maxCount)
			{
				int added = Mathf.Min(left, maxCount - entries[i].count);
				entries[i].count += added;
				left -= added;
			}
		}
		ItemToolProperty toolProperty = Item.GetItemProperty(id) as ItemToolProperty;
		for (int i = 0; i < currentCapacity && left > 0; i++)
		{
			if (entries[i] == null)
			{
				entries[i] = new ItemPackageEntry(id, Mathf.Min(left, maxCount));
				// Only new stacks take the durability; items merged into an existing stack keep
				// that stack's durability.
				entries[i].maxDurability = toolProperty == null ? 0 : toolProperty.durability;
				entries[i].durability = durability < 0 ? entries[i].maxDurability : durability;
				left -= entries[i].count;
			}
		}
		// Entries are changed directly here, not through SetItemEntry, so the tally is raised by
		// the amount actually added.
		itemCountList[id] += count - left;
		return count - left;
	}

	//Takes from the bag's last slots first
	public void RemoveItem(int id, int count)
	{
		// The scan runs backward from the last usable slot. If fewer items exist than asked, it
		// removes all there are.
		for (int i = currentCapacity - 1; i >= 0 && count > 0; i--)
		{
			if (entries[i] != null && entries[i].id == id)
			{
				int removed = Mathf.Min(count, entries[i].count);
				RemoveItem(entries[i], removed);
				count -= removed;
			}
		}
	}

	public void RemoveItem(ItemPackageEntry entry, int count)
	{
		int removed = Mathf.Min(count, entry.count);
		entry.count -= removed;
		itemCountList[entry.id] -= removed;
		if (entry.count <= 0)
			entries[System.Array.IndexOf(entries, entry)] = null;
	}

	public void SwitchItem(int index1, int index2)
	{
		ItemPackageEntry entry = entries[index1];
		entries[index1] = entries[index2];
		entries[index2] = entry;
	}

	public void Clear()
	{
		System.Array.Clear(entries, 0, entries.Length);
		System.Array.Clear(itemCountList, 0, itemCountList.Length);
	}

	public int GetExpandPrice()
	{
		// Each bought row adds 10 to the price: capacity 26 costs 10, 36 costs 20, 46 costs 30.
		return EXPAND_PRICE * (1 + (currentCapacity - DEFAULT_CAPACITY) / EXPAND_COUNT);
	}

	public MoneyType GetExpandMoneyType()
	{
		return MoneyType.Gem;
	}

	//The purchase of one more row of the bag
	public void Expand()
	{
		// Capacity is clamped to 56, so a purchase at 56 adds nothing.
		currentCapacity = Mathf.Min(currentCapacity + EXPAND_COUNT, MAX_CAPACITY);
		NewUITabItems tab = GameSceneController.instance.uiTabItems;
		if (tab.uiPackage.itemPackage != null) //its slots are made when the package first shows
			tab.InstanceNewItems();
	}
}
