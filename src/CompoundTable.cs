/*
 * Builds the crafting recipe registry. Init resets all static state, then fills it either with
 * four fixed tutorial recipes or from the item file reader, and quits the application if reading
 * fails. It then files every non-null recipe into availableCompounds and into typedCompoundList by
 * the type of the item it produces, so Item's property list must already be loaded. AddCompound
 * appends a recipe and gives it its list index as id. Compound holds one recipe: output item and
 * count, parallel arrays of material ids and amounts, station flags and an optional drawing that
 * must be unlocked.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompundTable {
	private static int availableCount = 0; //How much compounds can be used
	private static int furnanceCompoundCount = 0;

	private static List<Compound> compounds = new List<Compound>();
	public static List<Compound> availableCompounds = new List<Compound>();
	/// <summary>
	/// One list per item type bucket; each Init rebuilds the lists.
	/// </summary>
	public static List<Compound>[] typedCompoundList = new List<Compound>[Item.ITEM_TYPE_COUNT];
    
	public static Compound GetCompund(int id)
	{
        // Ids are list positions set by AddCompound; an id outside the list throws.
        return compounds[id];
	}

	public static void Init()
	{
		compounds.Clear();
		availableCompounds.Clear();
		availableCount = 0;
		furnanceCompoundCount = 0;

		if(GlobalData.isTutorial) {
			AddCompound(new Compound((int)BlockType.CraftingTable, 1, (int)BlockType.WoodPlank, 4, false, false, false, -1));
			AddCompound(new Compound((int)BlockType.WoodPlank, 4, (int)BlockType.Wood, 1, false, false, false, -1));
			AddCompound(new Compound(Item.woodSword.id, 1, new int[]{Item.woodStick.id, (int)BlockType.WoodPlank}, new int[]{1, 2}, true, false, false, -1));
			AddCompound(new Compound(Item.bread.id, 1, Item.ripeWheat.id, 4, false, false, true, -1));
		}
		else if(!ItemFileReader.SetItemCompound()) {
			Debug.LogError("Error Occurs when read compound data");
			Application.Quit();
		}

		for (int i=0;i<typedCompoundList.Length;i++)
		{
			typedCompoundList[i] = new List<Compound>();
		}

		for (int i=0;i<compounds.Count;i++)
		{
			if (compounds[i] != null)
			{
				availableCompounds.Add(compounds[i]);
				int type = (int)Item.itemPropertyList[compounds[i].itemTo].itemType;
				// Types after Tool move down one, so Tool and the type right after it share a
				// list: with Tool = 2, types 2 and 3 go to list 2 and type 4 goes to list 3.
				if (type > (int)ItemType.Tool) type--;
				typedCompoundList[type].Add(compounds[i]);
			}
		}
	}
	public static void AddCompound(Compound c)
	{
		compounds.Add(c);
		// Because the id equals the new list position, GetCompund(c.id) returns this same recipe.
		c.id = compounds.Count - 1;
        availableCount ++;
		if(c.needFurnance || c.needOven)
			furnanceCompoundCount ++;
	}

    public static int GetAvailableCount()
    {
		return availableCount;
    }
	public static int GetFurnanceCompoundCount()
	{
		return furnanceCompoundCount;
	}
}

public class Compound {
	public int id;
	public int itemTo;
    public int itemToCount; //Compound item count
	public int[] itemFromList; //Source items(materails)
	public int[] itemNeedCountList; //Count of Source items
	public bool needCraftingTable;
	public bool needFurnance;
	public bool needOven;
	public int drawingID; //-1:no need

	public Compound() {}
	public Compound(int itemTo, int itemToCount, int[] itemFromList, int[] itemNeedCountList, bool needCraftingTable,
	                bool needFurnance, bool needOven, int drawingID)
	{
		this.itemFromList = itemFromList;
		this.itemNeedCountList = itemNeedCountList;
		this.itemTo = itemTo;
		this.itemToCount = itemToCount;
		this.needCraftingTable = needCraftingTable;
		this.needFurnance = needFurnance;
		this.needOven = needOven;
		this.drawingID = drawingID;
	}
    public Compound(int itemTo, int itemToCount, int itemFrom, int itemNeed, bool needCraftingTable,
                    bool needFurnance, bool needOven, int drawingID)
    {
        this.itemFromList = new int[]{itemFrom};
        this.itemNeedCountList = new int[]{itemNeed};
        this.itemTo = itemTo;
        this.itemToCount = itemToCount;
        this.needCraftingTable = needCraftingTable;
        this.needFurnance = needFurnance;
        this.needOven = needOven;
        this.drawingID = drawingID;
    }

	public bool IsDrawingOK()
	{
		// A negative drawingID means no drawing is needed; otherwise the drawing's unlock flag
		// decides.
		return (drawingID < 0 || GlobalData.drawingArray[drawingID].isUnlocked);
	}
	
	public void UnlockDrawing()
	{
		// The unlock is saved at once; recipes without a drawing change nothing.
		if(drawingID >= 0) {
			GlobalData.drawingArray[drawingID].isUnlocked = true;
			GlobalDataFile.SaveData();
		}
	}
}
