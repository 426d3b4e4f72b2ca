/*
 * Keeps the global item registry: 1024-slot tables of Item objects and of their common properties,
 * indexed by item id. Every static Item field registers itself in itemList through the constructor
 * when the class is first used. Init loads the remaining data through the item file reader once
 * and quits the application if a read fails. The Get methods check the index range and return null
 * or 0 instead of throwing.
 */
using UnityEngine;

[System.Serializable]
public class DropoutUnion
{
	public int id;
	public int probabilityPercentage;
	
	public DropoutUnion(int id, int probabilityPercentage)
	{
		this.id = id;
		this.probabilityPercentage = probabilityPercentage;
	}
}

public class Item {
	public const int ITEM_TYPE_COUNT = 5;

	//Item..
	public static ItemCommonProperty[] itemPropertyList = new ItemCommonProperty[1024];
	/// <summary>
	/// Declared before the static Item fields because static initializers run in text order and
	/// each Item constructor writes into this array.
	/// </summary>
	public static Item[] itemList = new Item[1024];
	public static Item waterBucket = new Item(15, false);
	public static Item emptyBucket = new Item(313, false);
    public static Item woodStick = new Item(258);
    public static Item woodSword = new Item(260, false);
    public static Item woodHoe = new Item(263, false);
	public static Item darkIronPickaxe = new Item(291, false);
	public static Item arrow = new Item(281);
	public static Item ripeWheat = new Item(282);
	public static Item wool = new Item(283);
	public static Item orange = new Item(284);
	public static Item bread = new Item(306);
	public static Item darkIronOre = new Item(285);
	public static Item goldOre = new Item(286);
	public static Item amethystOre = new Item(287);
	public static Item magicCrystal = new Item(288);
	public static Item emptyBottle = new Item(326, false);
	public static Item milkBottle = new Item(327, false);
	public static Item compass = new Item(347, false);
	public static Item indicator = new Item(348, true);
	public static Item indicatorRed = new Item(349, true);
	public static Item indicatorYellow = new Item(350, true);
	public static Item indicatorBlue = new Item(351, true);
	public static Item berries = new Item(345, true);
	public static Item ripeSugarbeet = new Item(356, true);

	public static bool hasInit = false;
	
	public int id;
	public int price; //Item's original price(buy menu, waiting for selling, etc...)
	public bool canOverlap = true;	//Item count can be overlaped

    /// <summary>
    /// A later Item with the same id replaces the earlier one in itemList; an id of 1024 or more
    /// throws.
    /// </summary>
    public Item(int _id, bool canOverlap = true)
    {
        id = _id;
		itemList[id] = this;
		this.canOverlap = canOverlap;
    }

	public static void Init()
	{
		// hasInit makes repeat calls return at once; the || skips the basic read when the material
		// read fails.
		if(hasInit)
			return;
		//Item
		if(!ItemFileReader.SetItemMaterial() || !ItemFileReader.SetItemBasic()) {
			Debug.LogError("Error Occurs when read item data");
			Application.Quit();
		}
		hasInit = true;
	}

	public void SetPrice(int price)
	{
		this.price = price;
	}
    
	public static Item GetItem(int index)
	{
		if (index >= 0 && index < 1024) {
			return itemList[index];
		}
		return null;
	}
	public static int GetItemPrice(int index)
	{
		// Out-of-range ids and ids with no registered Item both report price 0.
		if(index < 0 || index >= 1024)
			return 0;
		if(itemList[index] == null)
			return 0;
		return itemList[index].price;
	}
	public static ItemCommonProperty GetItemProperty(int index)
	{
		if (index >= 0 && index < 1024) {
			return itemPropertyList[index];
		}
		return null;
	}
}
