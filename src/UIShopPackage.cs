using UnityEngine;

// The player's package in the shop, shown as a side of the chest panel is: picking a slot puts it up for sale.
public class UIShopPackage : UIChestPackage
{
	public UIShop uiShop;

	public void Show()
	{
		Show(MonoInstance<World>.instance.itemPackage);
	}

	protected override void AddSelectEvent(NewUIItemPackageEntry itemEntry)
	{
		UIShopPackageItemSelectEvent selectEvent = itemEntry.imgBt.gameObject.AddComponent<UIShopPackageItemSelectEvent>();
		selectEvent.uiShopPackage = this;
		selectEvent.itemEntry = itemEntry;
	}

	public override void SetSelect(NewUIItemPackageEntry itemEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		int index = System.Array.IndexOf(itemEntrys, itemEntry);
		SetSelect(index == currentSelect ? -1 : index);
		uiShop.SetSellItem(currentSelect < 0 ? null : itemPackage.GetItemPackageEntry(currentSelect));
	}
}
