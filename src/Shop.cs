/*
 * Holds the goods and the current sales. RefreshSales copies ten distinct goods into fresh
 * entries, which clears their sold-out flags. BuyFromShop checks money and package room before
 * taking payment and adding the item. SellToShop pays the item's price for each unit. GetLeftTime
 * and ResetLastRefreshTime only track the clock; the redraw itself is RefreshSales.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//The base camp's shop: ten sales drawn from the goods read by ShopFileReader, drawn again when the refresh time is up
public class Shop
{
	public const int SALE_COUNT = 10;
	/// <summary>
	/// 7200 seconds, two hours.
	/// </summary>
	public const int REFRESH_SECONDS = 2 * 60 * 60;

	public List<ShopEntry> goods = new List<ShopEntry> ();
	public ShopEntry[] sales = new ShopEntry[SALE_COUNT];
	public DateTime lastRefreshTime = DateTime.Now;

	public ShopEntry GetSaleEntry (int index)
	{
		return sales [index];
	}

	public void RefreshSales ()
	{
		List<ShopEntry> left = new List<ShopEntry> (goods);
		for (int i = 0; i < SALE_COUNT; i++) {
			// Each drawn good is removed from the copy, so no good appears twice; goods must hold
			// at least SALE_COUNT entries.
			ShopEntry entry = left [UnityEngine.Random.Range (0, left.Count)];
			left.Remove (entry);
			sales [i] = new ShopEntry (entry.itemID, entry.amount, entry.price, entry.moneyType);
		}
	}

	public int GetLeftTime ()
	{
		// Example: 1.5 hours after the last refresh, 7200 - 5400 = 1800 seconds are left; after
		// two hours it stays at 0.
		return Mathf.Max (0, REFRESH_SECONDS - (int)(DateTime.Now - lastRefreshTime).TotalSeconds);
	}

	public void ResetLastRefreshTime ()
	{
		lastRefreshTime = DateTime.Now;
	}

	public bool BuyFromShop (EntityPlayer player, int index)
	{
		ShopEntry entry = sales [index];
		int money = entry.moneyType == MoneyType.Coin ? GlobalData.coins : GlobalData.gems;
		if (entry.isSoldOut || money < entry.price)
			return false;
		ItemPackage itemPackage = MonoInstance<World>.instance.itemPackage;
		// A nonzero result means the amount does not all fit, and nothing is paid.
		if (itemPackage.CheckPackageCapacityForAddItem (entry.itemID, entry.amount) != 0) {
			MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage (GlobalStringManager.dict ["error_package_full"]);
			return false;
		}
		if (entry.moneyType == MoneyType.Coin)
			GlobalData.coins -= entry.price;
		else
			GlobalData.gems -= entry.price;
		itemPackage.AddItem (entry.itemID, entry.amount);
		entry.isSoldOut = true;
		return true;
	}

	public void SellToShop (EntityPlayer player, ItemPackageEntry itemEntry, int amount)
	{
		GlobalData.coins += amount * Item.GetItemPrice (itemEntry.id);
		MonoInstance<World>.instance.itemPackage.RemoveItem (itemEntry, amount);
	}
}
