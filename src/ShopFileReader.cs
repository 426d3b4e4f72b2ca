/*
 * Fills the world's shop from the Shop text resource, one good per line after a header row (item
 * ID, amount, price, money type), then draws the first sales. Any exception is logged and reported
 * as false.
 */
using System;
using UnityEngine;

public class ShopFileReader
{
	private const string SHOP_FILE_NAME = "Shop";

	public static bool SetShopAttribute()
	{
		try
		{
			string[] lines = (Resources.Load(SHOP_FILE_NAME) as TextAsset).text.Trim().Split('\n');

			Shop shop = MonoInstance<World>.instance.shop;
			shop.goods.Clear();
			for (int i = 1; i < lines.Length; ++i)
			{
				string[] cols = lines[i].Trim().Split(',');
				shop.goods.Add(new ShopEntry(Int32.Parse(cols[0]), Int32.Parse(cols[1]), Int32.Parse(cols[2]), (MoneyType)Int32.Parse(cols[3])));
			}
			shop.RefreshSales();
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
			return false;
		}

		return true;
	}
}
