using UnityEngine;

// One side of the chest panel: the chest's slots, or the player's package.
public class UIChestPackage : MonoBehaviour
{
	public UIChest uiChest;
	public ItemPackage itemPackage;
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
		if (itemEntrys.Length >= itemPackage.currentCapacity)
		{
			return;
		}
		NewUIItemPackageEntry[] array = new NewUIItemPackageEntry[itemPackage.currentCapacity];
		itemEntrys.CopyTo(array, 0);
		for (int i = itemEntrys.Length; i < array.Length; i++)
		{
			GameObject item = NGUITools.AddChild(itemScrollView.gameObject, prefabItem);
			item.transform.localPosition = firstItemPos.localPosition + new Vector3(i % itemCountX * itemPosOffset.x, i / itemCountX * itemPosOffset.y, 0f);
			array[i] = item.GetComponent<NewUIItemPackageEntry>();
			array[i].imgBt.gameObject.AddComponent<UIChestPackageItemSelectEvent>().uiChestPackage = this;
		}
		itemEntrys = array;
	}

	public void RefreshPackage()
	{
		for (int i = 0; i < itemEntrys.Length; i++)
		{
			ItemPackageEntry entry = i < itemPackage.currentCapacity ? itemPackage.GetItemPackageEntry(i) : null;
			if (entry == null || entry.id < 0)
			{
				itemEntrys[i].Hide();
				continue;
			}
			itemEntrys[i].Show();
			itemEntrys[i].imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[entry.id];
			itemEntrys[i].txtNum.text = entry.count.ToString();
			if (entry.maxDurability > 0 && entry.maxDurability != entry.durability)
			{
				itemEntrys[i].SetDurabilityBar((float)entry.durability / entry.maxDurability);
			}
			else
			{
				itemEntrys[i].HideDurabilityBar();
			}
		}
	}

	public void SetSelect(NewUIItemPackageEntry itemEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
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
