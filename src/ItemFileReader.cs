/*
 * Loads four comma-separated text assets from Resources into global tables: drawings into
 * GlobalData.drawingArray, material speed-ups into BlockRemover, item properties, items, prices
 * and icon cells into Item and ItemMaterialController, and recipes into CompundTable. Each reader
 * skips the first line as a header, splits lines on newlines and columns on commas, and parses
 * floats with the invariant culture so a decimal point reads the same on every locale. Any
 * exception is logged and makes the method return false; rows stored before the failing one stay
 * stored. Only SetItemDrawing returns early when its table is already loaded.
 */
using System;
using System.Globalization;
using UnityEngine;

public class ItemFileReader
{
	private const string ITEM_DRAWING_FILE_NAME = "Item_Drawing";
	private const string ITEM_MATERIAL_FILE_NAME = "Item_Material";
	private const string ITEM_BASIC_FILE_NAME = "Item_Basic";
	private const string ITEM_COMPOUND_FILE_NAME = "Item_Compound";

	public static bool SetItemDrawing()
	{
		if (GlobalData.drawingArray != null)
		{
			return true;
		}

		try
		{
			// Trimming the whole text drops a trailing newline so no empty last row is parsed;
			// trimming each row removes the carriage return of CRLF files.
			string[] lines = (Resources.Load(ITEM_DRAWING_FILE_NAME) as TextAsset).text.Trim().Split('\n');

			// The array has one slot per data row and the drawing id in column 0 is the index, so
			// ids must run from 0 to rows minus 1: five lines give four drawings, ids 0 to 3. Any
			// other id throws and ends with false.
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

	//The digging speed-up of each ItemMaterial
	public static bool SetItemMaterial()
	{
		try
		{
			string[] lines = (Resources.Load(ITEM_MATERIAL_FILE_NAME) as TextAsset).text.Trim().Split('\n');

			float[] speedUps = new float[lines.Length - 1];
			for (int i = 1; i < lines.Length; ++i)
			{
				string[] cols = lines[i].Trim().Split(',');

				// Column 0 is the material id, used as the index, and column 2 is its speed-up;
				// column 1 is not read.
				speedUps[Int32.Parse(cols[0])] = Single.Parse(cols[2], CultureInfo.InvariantCulture);
			}
			BlockRemover.SetMaterialSpeedUp(speedUps);
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
			return false;
		}

		return true;
	}

	//id,name,type,price,overlap,uv,brief,specific(id:fill#...),tool_type,material,damage,durability,defense,food,saturation,digest,favor,fuel
	public static bool SetItemBasic()
	{
		try
		{
			string[] lines = (Resources.Load(ITEM_BASIC_FILE_NAME) as TextAsset).text.Trim().Split('\n');

			for (int i = 1; i < lines.Length; ++i)
			{
				string[] cols = lines[i].Trim().Split(',');

				int id = Int32.Parse(cols[0]);
				ItemType type = (ItemType)Int32.Parse(cols[2]);
				ItemCommonProperty property;
				// Tools, weapons and armour read columns 8 to 12 into an ItemToolProperty, food
				// reads columns 13 and 14, and every other type gets only the common fields.
				if (type == ItemType.Tool || type == ItemType.Weapon || type == ItemType.Armor)
				{
					ItemToolProperty tool = new ItemToolProperty();
					tool.toolType = (ToolType)Int32.Parse(cols[8]);
					tool.itemMaterial = (ItemMaterial)Int32.Parse(cols[9]);
					tool.damage = Single.Parse(cols[10], CultureInfo.InvariantCulture);
					tool.durability = Int32.Parse(cols[11]);
					tool.defense = Int32.Parse(cols[12]);
					property = tool;
				}
				else if (type == ItemType.Food)
				{
					ItemFoodProperty food = new ItemFoodProperty();
					food.foodLevelValue = Int32.Parse(cols[13]);
					food.foodSaturationLevelValue = Single.Parse(cols[14], CultureInfo.InvariantCulture);
					food.isEatable = food.foodLevelValue > 0;
					property = food;
				}
				else
				{
					property = new ItemCommonProperty();
				}
				property.itemType = type;
				property.description.name = cols[1];
				property.description.brief = cols[6];
				// Column 7 holds id:fill pairs joined by '#'; for example, "3:0.5#7:1" gives two
				// attribute bars. Empty pieces are skipped, so an empty column adds none.
				foreach (string specific in cols[7].Split('#'))
				{
					if (specific.Length > 0)
					{
						string[] pair = specific.Split(':');
						property.description.specific.Add(new ItemSpecific(Int32.Parse(pair[0]), Single.Parse(pair[1], CultureInfo.InvariantCulture)));
					}
				}
				// The digest, favour and fuel columns are read for every type; a fuel value above
				// zero makes the item burnable.
				property.digestSpeed = Int32.Parse(cols[15]);
				property.summoningFavorInc = Single.Parse(cols[16], CultureInfo.InvariantCulture);
				property.fuelEnergy = Int32.Parse(cols[17]);
				property.isItemFue = property.fuelEnergy > 0;
				Item.itemPropertyList[id] = property;

				// An item that already exists is reused; otherwise it is created, stackable when
				// column 4 is "1". Either way its price and icon cell are then set.
				Item item = Item.GetItem(id) ?? new Item(id, cols[4] == "1");
				item.SetPrice(Int32.Parse(cols[3]));
				ItemMaterialController.uvIndexList[id] = Int32.Parse(cols[5]);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
			return false;
		}

		return true;
	}

	//item_to,count,from(#),need(#),crafting_table,furnance,oven,drawing_id
	public static bool SetItemCompound()
	{
		try
		{
			string[] lines = (Resources.Load(ITEM_COMPOUND_FILE_NAME) as TextAsset).text.Trim().Split('\n');

			for (int i = 1; i < lines.Length; ++i)
			{
				string[] cols = lines[i].Trim().Split(',');

				// Both lists are split on '#' and read pairwise, so need must have at least as
				// many entries as from. For example, "12#4" with "2#1" means two of item 12 and
				// one of item 4.
				string[] from = cols[2].Split('#');
				string[] need = cols[3].Split('#');
				int[] itemFromList = new int[from.Length];
				int[] itemNeedCountList = new int[from.Length];
				for (int j = 0; j < from.Length; ++j)
				{
					itemFromList[j] = Int32.Parse(from[j]);
					itemNeedCountList[j] = Int32.Parse(need[j]);
				}
				// Columns 4 to 6 are "1" flags for the crafting table, furnace and oven, and
				// column 7 is the drawing id.
				CompundTable.AddCompound(new Compound(Int32.Parse(cols[0]), Int32.Parse(cols[1]), itemFromList, itemNeedCountList,
					cols[4] == "1", cols[5] == "1", cols[6] == "1", Int32.Parse(cols[7])));
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
			return false;
		}

		return true;
	}
}
