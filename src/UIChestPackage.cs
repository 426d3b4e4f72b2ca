/*
 * Grid of slot entries for one item package, built lazily: Show binds the package, adds entries
 * until there is one per slot of its current capacity, clears the selection and refreshes each
 * entry. SetSelect with an entry passes that entry's index to the chest panel's SelectSlot, which
 * calls back SetSelect with an index and RefreshPackage. GetItemEntry and GetEmptyEntry map a slot
 * search in the package to its entry.
 */
using UnityEngine;

// One side of the chest panel: the chest's slots, or the player's package. UIShopPackage shows the player's
// package in the shop the same way.
public class UIChestPackage : MonoBehaviour
{
	public UIChest uiChest;
	public ItemPackage itemPackage;
	/// <summary>
	/// -1 means no slot is selected.
	/// </summary>
	public int currentSelect = -1;
	public NewUIItemPackageEntry[] itemEntrys = new NewUIItemPackageEntry[0];

	public GameObject prefabItem;
	public UIScrollView itemScrollView;
	public Transform firstItemPos;
	public Vector2 itemPosOffset;
	public int itemCountX = 6;

	public void Show(ItemPackage package)
	{
		itemPackage = package;
		InstanceItems();
		SetSelect(-1);
		RefreshPackage();
		itemScrollView.ResetPosition();
	}

	private void InstanceItems()
	{
		// Entries are only added in this class, never removed, so a smaller package reuses the
		// grid and RefreshPackage blanks the extra entries.
		if (itemEntrys.Length >= itemPackage.currentCapacity)
		{
			return;
		}
		NewUIItemPackageEntry[] newEntrys = new NewUIItemPackageEntry[itemPackage.currentCapacity];
		itemEntrys.CopyTo(newEntrys, 0);
		for (int i = itemEntrys.Length; i < newEntrys.Length; i++)
		{
			GameObject item = NGUITools.AddChild(itemScrollView.gameObject, prefabItem);
			// Row-major layout: with 6 per row, slot 8 sits at column 2, row 1, that is offset (2
			// * x, 1 * y) from the first slot.
			item.transform.localPosition = firstItemPos.localPosition + new Vector3(i % itemCountX * itemPosOffset.x, i / itemCountX * itemPosOffset.y, 0f);
			newEntrys[i] = item.GetComponent<NewUIItemPackageEntry>();
			AddSelectEvent(newEntrys[i]);
		}
		itemEntrys = newEntrys;
	}

	protected virtual void AddSelectEvent(NewUIItemPackageEntry itemEntry)
	{
		itemEntry.imgBt.gameObject.AddComponent<UIChestPackageItemSelectEvent>().uiChestPackage = this;
	}

	public void RefreshPackage()
	{
		for (int i = 0; i < itemEntrys.Length; i++)
		{
			// Entries past the current capacity get null and show blank.
			ShowEntry(itemEntrys[i], i < itemPackage.currentCapacity ? itemPackage.GetItemPackageEntry(i) : null);
		}
	}

	// Shows a slot's item, count and wear in its entry; an empty slot's entry is blank.
	public static void ShowEntry(NewUIItemPackageEntry itemEntry, ItemPackageEntry entry)
	{
		if (entry == null || entry.id < 0)
		{
			itemEntry.Hide();
			return;
		}
		itemEntry.Show();
		itemEntry.imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[entry.id];
		itemEntry.txtNum.text = entry.count.ToString();
		// The wear bar shows only for worn items with durability, e.g. 30 of 60 gives a half bar.
		if (entry.maxDurability > 0 && entry.maxDurability != entry.durability)
		{
			itemEntry.SetDurabilityBar((float)entry.durability / entry.maxDurability);
		}
		else
		{
			itemEntry.HideDurabilityBar();
		}
	}

	public virtual void SetSelect(NewUIItemPackageEntry itemEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		// An entry not in the array gives index -1.
		uiChest.SelectSlot(this, System.Array.IndexOf(itemEntrys, itemEntry));
	}

	public void SetSelect(int index)
	{
		if (currentSelect >= 0)
		{
			itemEntrys[currentSelect].SetUnselected();
		}
		currentSelect = index;
		if (currentSelect >= 0)
		{
			itemEntrys[currentSelect].SetSelected();
		}
	}

	public NewUIItemPackageEntry GetItemEntry(int itemID)
	{
		for (int i = 0; i < itemPackage.currentCapacity; i++)
		{
			ItemPackageEntry entry = itemPackage.GetItemPackageEntry(i);
			if (entry != null && entry.id == itemID)
			{
				return itemEntrys[i];
			}
		}
		return null;
	}

	public NewUIItemPackageEntry GetEmptyEntry()
	{
		for (int i = 0; i < itemPackage.currentCapacity; i++)
		{
			ItemPackageEntry entry = itemPackage.GetItemPackageEntry(i);
			if (entry == null || entry.id < 0)
			{
				return itemEntrys[i];
			}
		}
		return null;
	}
}
