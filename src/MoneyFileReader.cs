/*
 * Loads the revive price and its currency for each level from the Consumable_Money text resource
 * into GlobalData. It loads only once; later calls return true without reloading.
 */
using System;
using UnityEngine;

public class MoneyFileReader
{
	private const string CONSUMABLE_MONEY_FILE_NAME = "Consumable_Money";

	public static bool SetConsumableMoney()
	{
		if (GlobalData.reviveMoney != null)
		{
			return true;
		}

		try
		{
			string[] lines = (Resources.Load(CONSUMABLE_MONEY_FILE_NAME) as TextAsset).text.Trim().Split('\n');

			// Arrays hold one slot per data row, so rows may come in any order, but a level at or
			// above the data row count throws and the load fails.
			int[] reviveMoney = new int[lines.Length - 1];
			MoneyType[] reviveMoneyType = new MoneyType[lines.Length - 1];
			for (int i = 1; i < lines.Length; ++i)
			{
				string[] cols = lines[i].Trim().Split(',');

				int level = Int32.Parse(cols[0]);
				reviveMoney[level] = Int32.Parse(cols[1]);
				reviveMoneyType[level] = (MoneyType)Int32.Parse(cols[2]);
			}
			GlobalData.reviveMoney = reviveMoney;
			GlobalData.reviveMoneyType = reviveMoneyType;
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
			return false;
		}

		return true;
	}
}
