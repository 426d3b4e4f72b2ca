/*
 * Turns materials in an ItemPackage into crafted items. ItemConverter checks recipes against the
 * package and crafts instantly through EndCompound. ItemTimedConverter queues recipes in
 * CompoundBundle slots: materials are taken when a recipe is queued, UpdateTick burns fuel energy
 * so each bundle needs ten progress steps per item, and ClaimAndRemoveCompound moves finished
 * output into the package. ItemConverterController maps block positions to timed converters,
 * reusing ones that Unregister freed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemConverter {
	public ItemPackage itemPackage;

	public ItemConverter(ItemPackage _itemPackage)
	{
		this.itemPackage = _itemPackage;
	}
	//How many compounds next time can be managed
	public int GetCanConvertCompoundCount(Compound compound)
	{
		// Starts at 9999, so a recipe without materials yields 9999; otherwise the smallest
		// floored ratio wins, e.g. 7 planks needing 2 and 5 sticks needing 1 give min(3, 5) = 3.
		int ret = 9999;
		for (int i=0;i<compound.itemFromList.Length;i++)
		{
			int count = itemPackage.GetItemCount(compound.itemFromList[i])/compound.itemNeedCountList[i];
			if (count < ret) ret = count;
		}
		return ret;
	}
	//0:conversion ok(ignore drawing) 1:conversion failed 2:conversion ok but have new drawing
	public int GetConvertType(Compound compound, bool ignoreDrawing = true)
	{
		int okCount = 0;
		for (int i = 0; i < compound.itemFromList.Length; i++)
		{
			if (itemPackage.IsItemEnough(compound.itemFromList[i], compound.itemNeedCountList[i]))
				okCount ++;
		}
		// With ignoreDrawing only materials count, giving 0 or 1. Without it, enough materials
		// plus no drawing or an unlocked one give 0, enough materials with a locked drawing give
		// 2, and missing materials give 1.
		if(ignoreDrawing && okCount == compound.itemFromList.Length)
			return 0;
		if(!ignoreDrawing && okCount == compound.itemFromList.Length) {
			if(compound.drawingID < 0 || GlobalData.drawingArray[compound.drawingID].isUnlocked)
				return 0;
		}
		if(!ignoreDrawing && okCount == compound.itemFromList.Length
		   && compound.drawingID >= 0 && !GlobalData.drawingArray[compound.drawingID].isUnlocked)
			return 2;
		return 1;
	}
	//whether or not this compound can be craft
	public bool IsCompoundOk(Compound compound)
	{
		// The drawing is checked first, so a locked recipe fails even with all materials in the
		// package.
		if(compound.drawingID >= 0 && !GlobalData.drawingArray[compound.drawingID].isUnlocked)
			return false;
		for (int i = 0; i < compound.itemFromList.Length; i++)
		{
			if (!itemPackage.IsItemEnough(compound.itemFromList[i], compound.itemNeedCountList[i]))
				return false;
		}
		return true;
	}
	public virtual void Convert(Compound compound)
	{
		EndCompound(compound);
	}

	protected void UseMaterials(Compound compound) {
		for (int i=0;i<compound.itemFromList.Length;i++)
		{
			itemPackage.RemoveItem(compound.itemFromList[i], compound.itemNeedCountList[i]);
		}
	}
	//Whether or not the claiming was successful
	protected bool ClaimResult(Compound compound) {
		// A capacity check result of zero or less is taken as room for the whole output.
		if(itemPackage.CheckPackageCapacityForAddItem(compound.itemTo, compound.itemToCount) <= 0) {
			if(GlobalData.achievementManager != null) GlobalData.achievementManager.AddCraftItemCount(compound.itemTo, compound.itemToCount);
			itemPackage.AddItem(compound.itemTo, compound.itemToCount, -1);
			Platform.FlurryCraft(compound.itemTo);
			return true;
		}
		return false;
	}

    public void EndCompound(Compound compound)
	{
		// The result is added before materials are removed, so a full package leaves the materials
		// untouched and only shows an error.
		if(ClaimResult(compound))
			UseMaterials(compound);
		else
			GameSceneController.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_package_full"]);
    }

	public void SortCompounds(Compound[] compounds)
	{
		// Buckets are indexed by GetConvertType with ignoreDrawing left true, so only buckets 0
		// and 1 fill: craftable recipes move to the front, the rest follow, each keeping its
		// relative order, and the array is rewritten in place.
		List<Compound>[] sortList = new List<Compound>[3];
		for(int i = 0; i < sortList.Length; i ++)
			sortList[i] = new List<Compound>();
		for (int i=0;i<compounds.Length;i++)
		{
			sortList[GetConvertType(compounds[i])].Add(compounds[i]);
		}
		int newIndex = 0;
		for(int i = 0; i < sortList.Length; i ++) {
			for(int j = 0; j < sortList[i].Count; j ++) {
				compounds[newIndex] = sortList[i][j];
				newIndex ++;
			}
		}
	}
}

public class CompoundBundle {
	public const int MAX_BUNDLE_COUNT = 16; //One compound queue limit
	public Compound compound;
	public int count; //All item count(except in finshed queue)
	public int finished; //How many compounds are in finished queue
	/// <summary>
	/// Progress toward the next item; UpdateTick resets it at 10 and adds one to finished.
	/// </summary>
	public int percentage;

	public CompoundBundle(Compound c)
	{
		compound = c;
	}
}

public class ItemTimedConverter : ItemConverter {
	public enum ConverterProcessingType {
		Start,
		Stationary,
		End
	}

	private const int MAX_QUEUE_COUNT = 11; //Maximum queue count(in additional case)
	private int activedQueueCount = 1;
	private bool isLastUpdateBurning = false;
	private static int[] expandPrice;
	private static MoneyType[] expandMoneyType;
	
	private List<CompoundBundle> compoundBundleQueue = new List<CompoundBundle>();
    public int energyItemId = -1; //-1:no item as fuel
	public int energyCount; //How many fuels are in package
	public int leftEnergy; //How many energy left

	private Vector3i pos;

	public ItemTimedConverter(ItemPackage _itemPackage) : base(_itemPackage)
	{
		activedQueueCount = 1;
		// The price and money-type tables are static, so the first converter builds them for all.
		// Slot i costs i*i*4: slot 1 costs 4, slot 2 costs 16, slot 10 costs 400; money types
		// alternate by slot parity.
		if(expandPrice == null) {
			expandPrice = new int[MAX_QUEUE_COUNT];
			for(int i = 0; i < MAX_QUEUE_COUNT; i ++)
				expandPrice[i] = i * i * 4;
		}
		if(expandMoneyType == null) {
			expandMoneyType = new MoneyType[MAX_QUEUE_COUNT];
			for(int i = 0; i < MAX_QUEUE_COUNT; i ++)
				expandMoneyType[i] = (MoneyType)(i % 2);
		}
	}

	public List<CompoundBundle> GetCurrentCompounds()
	{
		return compoundBundleQueue;
	}
	public int GetExpandPrice()
	{
		// Read at the current slot count, which is the index of the next slot to buy; with all
		// slots active it returns 0.
		if(activedQueueCount < MAX_QUEUE_COUNT)
			return expandPrice[activedQueueCount];
		return 0;
	}
	public MoneyType GetExpandMoneyType()
	{
		if(activedQueueCount < MAX_QUEUE_COUNT)
			return expandMoneyType[activedQueueCount];
		return MoneyType.Coin;
	}
	public int GetActivedQueueCount()
	{
		return activedQueueCount;
	}
	// Add one available compound queue. Only max count of queue add one max count of compounds
	public bool AddActivedQueueCount() {
		if(activedQueueCount < MAX_QUEUE_COUNT) {
			activedQueueCount ++;
			return true;
		}
		return false;
	}

	public int GetMaxQueueCount()
	{
		return MAX_QUEUE_COUNT;
	}
	public bool AddCompoundBundle(CompoundBundle cBundle) {
		if(compoundBundleQueue.Count < activedQueueCount) {
			compoundBundleQueue.Add(cBundle);
			return true;
		}
		return false;
	}

	public bool AddCompound(Compound c)
	{
		if(!IsCompoundOk(c))
			return false;
		// A recipe already queued merges into its bundle, compared by reference; a full bundle of
		// 16 refuses instead of opening a second one.
		for (int i=0;i<compoundBundleQueue.Count;i++)
		{
			CompoundBundle bundle = compoundBundleQueue[i];
			if (bundle.compound == c)
			{
				if (bundle.count < CompoundBundle.MAX_BUNDLE_COUNT)
				{
					bundle.count ++;
					return true;
				}
				else
					return false;
			}
		}

		if (compoundBundleQueue.Count < activedQueueCount)
		{
			CompoundBundle cBundle = new CompoundBundle(c);
			cBundle.count ++;
			cBundle.finished = 0;
			cBundle.percentage = 0;
			compoundBundleQueue.Add(cBundle);
			return true;
		}
		return false;
	} 
	
	public bool AddAndUseCompound(Compound c)
	{
		// Materials are taken only after the queue accepted the recipe; AddCompound has already
		// checked they are enough.
		if(AddCompound(c)) {
			UseMaterials(c);
			return true;
		}
		return false;
	}

	public bool ClaimAndRemoveCompound(int index)
	{
		if (index >= compoundBundleQueue.Count) return false;
		CompoundBundle cBundle = compoundBundleQueue[index];
		if (cBundle.finished == 0) return false;
		int exportCount = 0;
		// Output is claimed one batch at a time until the package is full: finished 3 with room
		// for 2 gives exportCount 2, so count and finished both drop by 2 and finished leaves 1.
		for (int j=0;j<cBundle.finished;j++) {
			if(ClaimResult(cBundle.compound))
				exportCount ++;
			else
				break;
		}
		if (exportCount == 0)
			GameSceneController.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_package_full"]);
		cBundle.count = Mathf.Max(0, cBundle.count - exportCount);
		cBundle.finished -= exportCount;
		// The bundle leaves the queue only when every queued item has been claimed; true is
		// returned even when nothing fitted.
		if (cBundle.count == 0)
			compoundBundleQueue.RemoveAt(index);
		return true;
	}

	public ConverterProcessingType UpdateTick(int passedTicks)
	{
		// && binds tighter than ||, so this stops when there is neither energy nor fuel, or when
		// no time passed.
		if (leftEnergy <= 0 && energyCount <= 0 || passedTicks <= 0) return ConverterProcessingType.Stationary;
		NewUIConverter uiConverter = GameSceneController.instance.uiConverter;
		bool isFuelChanged = false;
		bool isQueueChanged = false;
		bool isPercentageChanged = false;
		//If working, calculate ticks
		int workingTicks = 0;
		// Each tick, every bundle with unfinished items takes one energy and one progress step, so
		// several bundles advance in parallel and burn energy together.
		for (int i=0;i<passedTicks;i++)
		{
			for (int j = 0; j < compoundBundleQueue.Count; j ++) {
				if(compoundBundleQueue[j].count > compoundBundleQueue[j].finished) {
					// Out of energy, one fuel item is burned for its fuelEnergy; with no fuel left
					// the break only leaves the bundle loop and the check below ends the tick
					// loop.
					if (leftEnergy <= 0)
					{
						if (energyCount > 0)
						{
							energyCount --;
							leftEnergy = Item.GetItemProperty(energyItemId).fuelEnergy;
							if(energyCount <= 0) energyItemId = -1; //Reset energyItemId
							isFuelChanged = true;
						}
						else
							break;
					}
					workingTicks ++;
					leftEnergy -= 1;
					compoundBundleQueue[j].percentage ++;
					isPercentageChanged = true;
					if(compoundBundleQueue[j].percentage >= 10) {
						compoundBundleQueue[j].percentage = 0;
						compoundBundleQueue[j].finished ++;
						isQueueChanged = true;
					}
				}
			}
			if (leftEnergy <= 0 && energyCount <= 0)
				break;
		}
		// When nothing worked, idle burning costs one energy per call, not per passed tick.
		if (workingTicks == 0 && leftEnergy > 0) {
			leftEnergy -= 1; //decrease one leftenergy if no compound was done
		}
		if(isQueueChanged && World.instance.isTutorial)
			TutorialManager.instance.IsConverterFinished = true;
		// The converter UI is refreshed only while it is open on this converter.
		if(uiConverter.gameObject.active && uiConverter.itemConverter == this) {
			if(isFuelChanged) {
				uiConverter.RefreshFuel();
			}
			if(isQueueChanged) {
				uiConverter.RefreshQueue(GetCurrentCompounds());
			}
			if(isPercentageChanged) {
				uiConverter.RefreshQueuePercentage(GetCurrentCompounds());
			}
		}
		// Start and End are reported only when the burning state changes between calls; otherwise
		// Stationary.
		if (!isLastUpdateBurning && leftEnergy > 0) {
			isLastUpdateBurning = true;
			return ConverterProcessingType.Start;
		}
		else if (isLastUpdateBurning && leftEnergy <= 0) {
			isLastUpdateBurning = false;
			return ConverterProcessingType.End;
		}
		return ConverterProcessingType.Stationary;
	}

	public void Clear()
	{
		compoundBundleQueue.Clear();
		leftEnergy = 0;
		energyItemId = -1;
		energyCount = 0;
		isLastUpdateBurning = false;
	}
	
	public bool IsFuelBurning()
	{
		return leftEnergy>0;
	}

	public void SetPosition(Vector3i vec)
	{
		pos = vec;
	}
	public Vector3i GetPosition()
	{
		return pos;
	}
	public bool IsConverterExist()
	{
		return pos.y >= 0;
	}
}

public class ItemConverterController {
	private List<ItemTimedConverter> converters = new List<ItemTimedConverter>();
	private static Vector3i illegalPos = new Vector3i(0, -1, 0);

	public ItemConverterController() {}

	public ItemTimedConverter AddItemConverter(ItemPackage itemPackage)
	{
		ItemTimedConverter converter = new ItemTimedConverter(itemPackage);
		converters.Add(converter);
		return converter;
	}
	public List<ItemTimedConverter> GetConverters()
	{
		return converters;
	}

	public ItemTimedConverter GetItemConverterByAABB(AABB aabb)
	{
		Vector3i vec = (Vector3i)aabb.getPos();
		vec += World.instance.centerAxis;
		return GetItemConverterByPos(vec);
	}

	public ItemTimedConverter GetItemConverterByPos(Vector3i vec)
	{
		for (int i=0;i<converters.Count;i++)
			if (converters[i].GetPosition() == vec) return converters[i];
		return null;
	}

	public void Register(Vector3i vec)
	{
		// Reuses the first free converter or one already at this position; if none, the loop
		// leaves i equal to the old count, which is the index of the newly added converter.
		int i = 0;
		for (; i < converters.Count; i ++)
			if (!converters[i].IsConverterExist() || converters[i].GetPosition() == vec) {
			converters[i].SetPosition(vec);
			return;
		}
		AddItemConverter(World.instance.itemPackage);
		converters[i].SetPosition(vec);
	}
	public void Unregister(Vector3i vec)
	{
		// The converter stays in the list with queue and fuel cleared and y set to -1, ready for
		// reuse by Register.
		for (int i=0;i<converters.Count;i++)
			if (converters[i].GetPosition() == vec) {
			converters[i].SetPosition(illegalPos);
			converters[i].Clear();
			}
	}

	public bool IsConverterProcessing(Vector3i vec)
	{
		for (int i=0;i<converters.Count;i++)
			if (converters[i].GetPosition() == vec) {
			return converters[i].IsFuelBurning();
			}
		return false;
	}
}
