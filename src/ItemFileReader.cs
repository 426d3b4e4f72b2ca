using System;
using UnityEngine;

public class ItemFileReader
{
	private const string ITEM_DRAWING_FILE_NAME = "Item_Drawing";

	public static bool SetItemDrawing()
	{
		if (GlobalData.drawingArray != null)
		{
			return true;
		}

		try
		{
			string[] lines = (Resources.Load(ITEM_DRAWING_FILE_NAME) as TextAsset).text.Trim().Split('\n');

			CompoundDrawing[] drawings = new CompoundDrawing[lines.Length - 1];
			for (int i = 1; i < lines.Length; ++i)
			{
				string[] cols = lines[i].Trim().Split(',');

				int drawingID = Int32.Parse(cols[0]);
				drawings[drawingID] = new CompoundDrawing((MoneyType)Int32.Parse(cols[1]), Int32.Parse(cols[2]));
			}
			GlobalData.drawingArray = drawings;
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
			return false;
		}

		return true;
	}
}
