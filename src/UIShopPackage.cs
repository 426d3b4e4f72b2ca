using UnityEngine;

// The player's package in the shop: picking a slot puts it up for sale.
public class UIShopPackage : MonoBehaviour
{
	public UIShop uiShop;
	public GameObject prefabItem;
	public UIScrollView itemScrollView;
	public Transform firstItemPos;
	public Vector2 itemPosOffset;
	public int itemCountX = 6;

	private ItemPackage itemPackage;
	private NewUIItemPackageEntry[] itemEntrys = new NewUIItemPackageEntry[0];
	private int currentSelect = -1;

	public void Show()
	{
		itemPackage = MonoInstance<World>.instance.itemPackage;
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
			UIShopPackageItemSelectEvent selectEvent = array[i].imgBt.gameObject.AddComponent<UIShopPackageItemSelectEvent>();
			selectEvent.uiShopPackage = this;
			selectEvent.itemEntry = array[i];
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
		int index = System.Array.IndexOf(itemEntrys, itemEntry);
		SetSelect(index == currentSelect ? -1 : index);
		uiShop.SetSellItem(currentSelect < 0 ? null : itemPackage.GetItemPackageEntry(currentSelect));
	}

	private void SetSelect(int index)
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
}
