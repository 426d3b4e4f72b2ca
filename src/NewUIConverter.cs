/*
 * Drives the furnace or oven screen: a list of recipes to pick from, the materials the picked
 * recipe needs, a queue of running conversions, and a fuel slot with a pop-up list of fuel items.
 * ShowItemConverter binds the screen to one ItemTimedConverter, builds the entry widgets once, and
 * then refreshes every panel from the converter and the player's ItemPackage. Button events select
 * a recipe, queue it, claim a queue slot or move fuel between the package and the converter. After
 * each change the affected panels are redrawn. The selected row index (itemListSelect) is shared
 * state that links the recipe list, the material panel and the add button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class NewUIConverter : NewUIBase {

	public ItemPackage itemPackage;
	public UIPanel fuelPanel;

	// Item List
	public ItemTimedConverter itemConverter;
	public UISprite titleFurnance;
	public UISprite titleOven;
	public Transform itemFirstPos;
	public float itemListOffset;
	public GameObject prefabItemList;
	public UIScrollView itemList;
	/// <summary>
	/// Recipe row widgets, parallel to itemIdList: row i shows the compound whose id is
	/// itemIdList[i].
	/// </summary>
	public NewUIItemCraftEntry[] uiItemCraftEntrys;
	public int[] itemIdList;
	/// <summary>
	/// Index of the selected row in uiItemCraftEntrys, or -1 when nothing is selected.
	/// </summary>
	public int  itemListSelect = -1;
	/// <summary>
	/// Cached copy of CompundTable.availableCompounds, filled on the first refresh and only
	/// re-sorted after that.
	/// </summary>
	private Compound[] allCompounds;
	/// <summary>
	/// Compounds that pass the furnace/oven filter, packed at the front; only the first
	/// currentCompoundsCount slots are valid.
	/// </summary>
	private Compound[] currentCompounds;
	private int currentCompoundsCount;

	public UISprite[] imgMaterialIcons;
	public UILabel[] txtMaterialNums;
	public UISprite imgBook;
	public UISprite imgAdd;

	// Queue List
	public Transform queueListFirstPos;
	public float queueListOffset;
	public GameObject prefabQueueList;
	public UIScrollView queueList;
	public UICenterOnPage uiCenterOnPage;
	public NewUIItemConverterEntry[] uiQueueEntrys;
	public GameObject ojAddQueueCount;
	public UIButton btAddQueueCount;
	public UISprite[] imgFlags;
	public string flagOnSpriteName;
	public string flagOffSpriteName;

	// Fuel
	public UISprite imgFuelButton;
	public UISprite btFuelIcon;
	public UILabel txtFuelNum;
	public UISprite imgFire;
	public GameObject ojDialogFuelList;
	public bool isShowingDialogFuel;

	public Transform fuelListFirstPos;
	public float fuelListOffset;
	public GameObject prefabFuelList;
	public UIScrollView fuelList;
	public NewUIItemPackageEntry[] uiFuelEntrys;
	public List<int> fuelIdList = new List<int>();

	private bool isOven;
	private bool hasInstanceItem;

	/// <summary>
	/// Every recipe and queue button, collected so the fuel dialog can disable and re-enable them
	/// all together.
	/// </summary>
	public List<UIButton> btList;
	public GameObject buttonMask;
	public GameObject itemListButtonMask;
	public UIPanel uiPanel;
	public UISprite imgBtAdd;
	public UISprite imgClose;
	public bool forbidFuel;

	/// <summary>
	/// Builds the widgets only on the first call, so later calls reuse the same rows. Recipe rows
	/// stack along Y, while queue and fuel slots run along X, each spaced by its offset from the
	/// first position.
	/// </summary>
	private void InstanceItems() {
		if(hasInstanceItem) return;
		hasInstanceItem = true;

		// One row per furnace compound, so the row count is fixed even when the oven filter shows
		// fewer.
		uiItemCraftEntrys = new NewUIItemCraftEntry[CompundTable.GetFurnanceCompoundCount()];
		itemIdList = new int[CompundTable.GetFurnanceCompoundCount()];
		for(int i = 0; i < uiItemCraftEntrys.Length; i++) {
			GameObject uiCatalog =  NGUITools.AddChild(itemList.gameObject, prefabItemList);
			uiCatalog.transform.localPosition = itemFirstPos.localPosition + new Vector3(0, itemListOffset * i, 0);
			NewUIItemCraftEntry uiEntry = uiCatalog.GetComponent<NewUIItemCraftEntry>();
			UIConverterCompoundSelectButtonEvent selectEvent = uiEntry.imgBt.gameObject.AddComponent("UIConverterCompoundSelectButtonEvent") as UIConverterCompoundSelectButtonEvent;
			selectEvent.uiConverter = this;
			uiItemCraftEntrys[i] = uiEntry;
			btList.Add (uiEntry.bt);
		}

		uiQueueEntrys = new NewUIItemConverterEntry[itemConverter.GetMaxQueueCount()];
		for(int i = 0; i < uiQueueEntrys.Length; i++) {
			GameObject uiCatalog =  NGUITools.AddChild(queueList.gameObject, prefabQueueList);
			uiCatalog.transform.localPosition = queueListFirstPos.localPosition + new Vector3(queueListOffset * i, 0, 0);
			NewUIItemConverterEntry uiEntry = uiCatalog.GetComponent<NewUIItemConverterEntry>();
			uiEntry.imgBt.GetComponent<UIConverterQueueSelectButtonEvent>().uiConverter = this;
			uiQueueEntrys[i] = uiEntry;
			btList.Add (uiEntry.imgBt.GetComponent<UIButton>());
		}
		uiCenterOnPage.onPageSwitch = new UICenterOnPage.OnPageSwitch(OnQueuePageSwitch);
		uiCenterOnPage.SetChildList(uiQueueEntrys);
		// The add-queue button sits one offset past the last slot, for example at firstPos.x +
		// 4*offset with four slots.
		ojAddQueueCount.transform.localPosition = queueListFirstPos.localPosition + new Vector3(queueListOffset * uiQueueEntrys.Length, 0, 0);

		// Fixed at ten fuel slots, so at most ten fuel kinds are shown at a time.
		uiFuelEntrys = new NewUIItemPackageEntry[10];
		for(int i = 0; i < uiFuelEntrys.Length; i++) {
			GameObject uiCatalog =  NGUITools.AddChild(fuelList.gameObject, prefabFuelList);
			uiCatalog.transform.localPosition = fuelListFirstPos.localPosition + new Vector3(fuelListOffset * i, 0, 0);
			NewUIItemPackageEntry uiEntry = uiCatalog.GetComponent<NewUIItemPackageEntry>();
			UIConverterFuelSelectEvent selectEvent = uiEntry.imgBt.gameObject.AddComponent("UIConverterFuelSelectEvent") as UIConverterFuelSelectEvent;
			selectEvent.uiConverter = this;
			uiFuelEntrys[i] = uiEntry;
			// Fuel slots start inactive; RefreshFuelList turns on as many as there are fuel kinds.
			uiCatalog.SetActiveRecursively(false);
		}

	}
	
	/// <summary>
	/// Rebuilds the filtered recipe list and redraws every row. isSort asks the converter to
	/// reorder the cached array first. Rows past the filtered count are hidden.
	/// </summary>
	private void RefreshItemList(bool isSort) {
		if(allCompounds == null) {
			allCompounds = new Compound[CompundTable.availableCompounds.Count];
			for(int i = 0; i < allCompounds.Length; i++) {
				allCompounds[i] = CompundTable.availableCompounds[i];
			}
		}
		// 排序
		if(isSort)
			itemConverter.SortCompounds(allCompounds);
		if(currentCompounds == null) {
			currentCompounds = new Compound[allCompounds.Length];
		}
		currentCompoundsCount = 0;
		for(int i = 0; i < allCompounds.Length; i++) {
			// Furnace mode keeps compounds flagged needFurnance, and oven mode keeps those flagged
			// needOven. A compound with both flags appears in both modes.
			if(isOven == false  &&  allCompounds[i].needFurnance == true) {
				currentCompounds[currentCompoundsCount++] = allCompounds[i];
				continue;
			}
			if(isOven == true  &&  allCompounds[i].needOven == true) {
				currentCompounds[currentCompoundsCount++] = allCompounds[i];
				continue;
			}
		}

		for(int i = 0; i < uiItemCraftEntrys.Length; i++) {
			if(i < currentCompoundsCount) {
				Compound c = currentCompounds[i];
				int craftID = c.itemTo;
				itemIdList[i] = c.id;
				uiItemCraftEntrys[i].imgIcon.spriteName = UIItemIconFactory.instance.spriteNames[craftID];
				// Shows the total output that can be made now. For example, 3 possible conversions
				// × 2 items each gives "6".
				uiItemCraftEntrys[i].txtNum.text = (itemConverter.GetCanConvertCompoundCount(c) * c.itemToCount).ToString();
				uiItemCraftEntrys[i].txtName.text = Item.itemPropertyList[craftID].description.name;
				uiItemCraftEntrys[i].Show();
				SetItemBtViewByType(uiItemCraftEntrys[i], itemConverter.GetConvertType(c, true));
				if(i != itemListSelect) {
					uiItemCraftEntrys[i].SetUnselected();
				} else {
					uiItemCraftEntrys[i].SetSelected();
				}
			} else {
				uiItemCraftEntrys[i].Hide();
			}
		}
	}

	private void SetItemBtViewByType(NewUIItemCraftEntry uiEntry, int type) {
		uiEntry.SetType(type);
	}

	/// <summary>
	/// A negative index only clears the highlight. A valid index plays the click sound, moves the
	/// highlight if the row changed and notifies the tutorial. Either way the material panel
	/// follows the new selection.
	/// </summary>
	private void SetItemListSelect(int index) {
		if(index < 0) {
			if(itemListSelect >= 0) {
				uiItemCraftEntrys[itemListSelect].SetUnselected();
			}
		} else {
			AudioManager.instance.PlayButtonSound();
			if(index != itemListSelect) {
				uiItemCraftEntrys[index].SetSelected();
				if(itemListSelect >= 0) {
					uiItemCraftEntrys[itemListSelect].SetUnselected();
				}
				if(World.instance.isTutorial == true) {
					uiPanel.RebuildAllDrawCalls();
					TutorialManager.instance.SelectCompound(CompundTable.GetCompund(itemIdList[index]));
				}
			}
		}
		itemListSelect = index;
		RefrshCurrentMaterial();
	}

	private void RefrshCurrentMaterial() {
		if(itemListSelect < 0) {
			RefreshMaterial(null);
			return;
		}
		RefreshMaterial(CompundTable.GetCompund(itemIdList[itemListSelect]));
	}

	/// <summary>
	/// Shows "owned/needed" for each input, for example "5/3", and hides the unused material slots.
	/// A null compound clears the panel. When the recipe's drawing is not unlocked, the book icon
	/// replaces the add icon.
	/// </summary>
	private void RefreshMaterial(Compound c) {
		if(c == null) {
			for(int i = 0; i < imgMaterialIcons.Length; i++) {
				imgMaterialIcons[i].enabled = false;
				txtMaterialNums[i].enabled = false;
			}
			imgBook.enabled = false;
			imgAdd.enabled = true;
			return;
		}
		for(int i = 0; i < imgMaterialIcons.Length; i++) {
			if(i < c.itemFromList.Length) {
				imgMaterialIcons[i].enabled = true;
				txtMaterialNums[i].enabled = true;
				imgMaterialIcons[i].spriteName = UIItemIconFactory.instance.spriteNames[c.itemFromList[i]];
				txtMaterialNums[i].text = itemPackage.GetItemCount(c.itemFromList[i]) + "/" + c.itemNeedCountList[i].ToString();
			} else {
				imgMaterialIcons[i].enabled = false;
				txtMaterialNums[i].enabled = false;
			}
		}
		if(c.IsDrawingOK()) {
			imgBook.enabled = false;
			imgAdd.enabled = true;
		} else {
			imgBook.enabled = true;
			imgAdd.enabled = false;
		}
	}

	/// <summary>
	/// Claiming changes the package contents, so the recipe counts and the material numbers are
	/// redrawn along with the queue.
	/// </summary>
	private void ClaimItemFromQueue(int i) {
		itemConverter.ClaimAndRemoveCompound(i);
		RefreshQueue(itemConverter.GetCurrentCompounds());
		RefreshItemList(false);
		RefrshCurrentMaterial();
	}

	private void AddCompoundToQueue(Compound c) {
		// Does nothing when the converter refuses the compound, for example when the queue is full
		// or materials are short.
		if(itemConverter.AddAndUseCompound(c) == false) return;
		RefreshQueue(itemConverter.GetCurrentCompounds());
		RefreshQueuePercentage(itemConverter.GetCurrentCompounds());
		RefreshItemList(false);
		RefreshMaterial(c);
		if(World.instance.isTutorial == true) {
			uiPanel.RebuildAllDrawCalls();
			TutorialManager.instance.AddCompoundToQueue(c);
		}
	}
	
	/// <summary>
	/// Gives each slot one of three states. A slot within the active count that holds a job shows
	/// its icon and "finished/count". An active slot with no job is kept active but drawn empty. A
	/// slot past the active count is deactivated. The add-queue button is then moved to sit just
	/// after the last active slot.
	/// </summary>
	public void RefreshQueue(List<CompoundBundle> compoundQueue) {
		int activeQueueCount = itemConverter.GetActivedQueueCount();
		for(int i = 0; i < uiQueueEntrys.Length; i++) {
			if(i < compoundQueue.Count  &&  i < activeQueueCount) {
				uiQueueEntrys[i].Show();
				uiQueueEntrys[i].txtNum.text = compoundQueue[i].finished + "/" + compoundQueue[i].count;
				uiQueueEntrys[i].imgBt.spriteName = UIItemIconFactory.instance.spriteNames[compoundQueue[i].compound.itemTo];
			} else if(i < activeQueueCount) {
				if(uiQueueEntrys[i].gameObject.active == false) {
					uiQueueEntrys[i].gameObject.SetActiveRecursively(true);
				}
				uiQueueEntrys[i].Hide();
			} else {
				uiQueueEntrys[i].gameObject.SetActiveRecursively(false);
			}
		}
		ojAddQueueCount.transform.localPosition = queueListFirstPos.localPosition + new Vector3(queueListOffset * activeQueueCount, 0, 0);
	}

	public void RefreshQueuePercentage(List<CompoundBundle> compoundQueue) {
		int activeQueueCount = itemConverter.GetActivedQueueCount();
		for(int i = 0; i < uiQueueEntrys.Length; i++) {
			if(i < compoundQueue.Count  &&  i < activeQueueCount) {
				uiQueueEntrys[i].SetPercentage(compoundQueue[i].percentage);
			}
		}
	}

	private void Update() {
		if(itemConverter != null) {
			imgFire.enabled = itemConverter.IsFuelBurning();
		}
	}
	
	/// <summary>
	/// isOven must be set before RefreshItemList, which filters by it, and InstanceItems must run
	/// before any refresh that touches the rows. currentCompounds is cleared so the filtered array
	/// is reallocated for this screen.
	/// </summary>
	public void ShowItemConverter(ItemTimedConverter itemConverter, bool isOven) {
		Show();


		this.isOven = isOven;
		if(isOven == true) {
			titleFurnance.enabled = false;
			titleOven.enabled = true;
		} else {
			titleFurnance.enabled = true;
			titleOven.enabled = false;
		}

		// In the tutorial the recipe list cannot scroll; outside it the input-blocking masks are
		// switched off.
		if(World.instance.isTutorial == true) {
			itemList.enabled = false;
		} else {
			buttonMask.active = false;
			itemListButtonMask.active = false;
		}

		isShowingDialogFuel = false;
		ojDialogFuelList.SetActiveRecursively(false);

		this.itemConverter = itemConverter;
		itemPackage = World.instance.itemPackage;
		InstanceItems();
		currentCompounds = null;
		RefreshItemList(true);
		// Clears any earlier selection, so the screen always opens with no recipe chosen.
		SetItemListSelect(-1);
		RefreshQueue(itemConverter.GetCurrentCompounds());
		RefreshQueuePercentage(itemConverter.GetCurrentCompounds());
		ResetQueuePage(true);
		RefreshFuel();
		itemList.ResetPosition();
		queueList.ResetPosition();
		fuelList.ResetPosition();
	}

	public void HandleCompoundSelectEvent(NewUIItemCraftEntry itemEntry) {
		for(int i = 0; i < uiItemCraftEntrys.Length; i++) {
			if(itemEntry == uiItemCraftEntrys[i]) {
				SetItemListSelect(i);
				return;
			}
		}
	}

	public void HandleExitEvent() {
		Hide();
		if(World.instance.isTutorial == false) {
			GameSceneController.instance.uiPlaying.Show();
		} else {
			TutorialManager.instance.ShowUIPlaying();
		}
	}

	/// <summary>
	/// Queues the selected recipe when its drawing is unlocked. Otherwise, if the recipe has a
	/// drawing id, it asks for a purchase, and the callback unlocks whatever row is selected when
	/// the purchase completes.
	/// </summary>
	public void HandleAddCompoundEvent() {
		AudioManager.instance.PlayButtonSound();
		if(itemListSelect >= 0) {
			Compound c = currentCompounds[itemListSelect];
			if(c.IsDrawingOK()) {
				AddCompoundToQueue(c);
			} else {
				if(c.drawingID >= 0) {
					CompoundDrawing cdrawing = GlobalData.drawingArray[c.drawingID];
					GameSceneController.instance.uiPurchaseComfirmation.Show(GlobalStringManager.dict["purchase_buy_drawing"], cdrawing.price, cdrawing.moneyType,
						new PurchaseCallBack(UnlockCurrentSelectCoumpound), JumpType.Drawing);
				}
			}
		}
	}

	private void UnlockCurrentSelectCoumpound() {
		if(itemListSelect >= 0) {
			Compound c = currentCompounds[itemListSelect];
			c.UnlockDrawing();
			RefreshMaterial(c);
		}
	}

	public void HandleConverterQueueSelectEvent(NewUIItemConverterEntry itemEntry) {
		AudioManager.instance.PlayButtonSound();
		for(int i = 0; i < uiQueueEntrys.Length; i++) {
			if(itemEntry == uiQueueEntrys[i]) {
				ClaimItemFromQueue(i);
				return;
			}
		}
	}

	/// <summary>
	/// Ignored in the tutorial and once all queue slots are active. The expansion happens only in
	/// the purchase callback.
	/// </summary>
	public void HandleAddQueueCountEvent() {
		AudioManager.instance.PlayButtonSound();
		if(World.instance.isTutorial) {
			return;
		}
		if(itemConverter.GetActivedQueueCount() < itemConverter.GetMaxQueueCount()) {
			GameSceneController.instance.uiPurchaseComfirmation.Show(GlobalStringManager.dict["purchase_add_furnace_queue"], itemConverter.GetExpandPrice(), itemConverter.GetExpandMoneyType(),
				new PurchaseCallBack(AddQueueCountCallBack), JumpType.Furnance);
		}
	}

	private void AddQueueCountCallBack() {
		if(itemConverter.AddActivedQueueCount()) {
			RefreshQueue(itemConverter.GetCurrentCompounds());
			// Passes false so the page flags are recounted without moving the highlight back to
			// page one.
			ResetQueuePage(false);
		}
	}

	/// <summary>
	/// The fuel button toggles its role: when the dialog is closed it opens it, and when the dialog
	/// is open each press returns one unit of loaded fuel to the package.
	/// </summary>
	public void HandleFuelEvent() {
		AudioManager.instance.PlayButtonSound();
		if(World.instance.isTutorial && forbidFuel) {
			return;
		}
		if(isShowingDialogFuel == false) {
			ShowDialogFuel();
		} else {
			RevertFuel();
		}
	}

	public void HandleAddFuelEvent(NewUIItemPackageEntry itemEntry) {
		if(isShowingDialogFuel == true) {
			AudioManager.instance.PlayButtonSound();
			for(int i = 0; i < fuelIdList.Count; i++) {
				if(uiFuelEntrys[i] == itemEntry) {
					SetFuel(fuelIdList[i]);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Shows one page flag per four active slots plus one. For example, 3 active slots give 1 flag
	/// and 5 give 2. With resetPosition, the highlight returns to the first flag.
	/// </summary>
	private void ResetQueuePage(bool resetPosition) {
		if(itemConverter == null) return;
		int queueCount = itemConverter.GetActivedQueueCount();
		queueCount = queueCount / 4 + 1;
		for(int i = 0; i < imgFlags.Length; i++) {
			if(i < queueCount) {
				imgFlags[i].enabled = true;
			} else {
				imgFlags[i].enabled = false;
			}
			if(resetPosition) {
				imgFlags[i].spriteName = flagOffSpriteName;
			}
		}
		if(resetPosition) {
			imgFlags[0].spriteName = flagOnSpriteName;
		}
	}

	private void OnQueuePageSwitch(int pageTo) {
		for(int i = 0; i < imgFlags.Length; i++) {
			if(pageTo == i) {
				imgFlags[i].spriteName = flagOnSpriteName;
			} else {
				imgFlags[i].spriteName = flagOffSpriteName;
			}
		}
	}

	/// <summary>
	/// While the dialog is open, scrolling and every button in btList are disabled. HideDialogFuel
	/// undoes both.
	/// </summary>
	private void ShowDialogFuel() {
		NGUITools.SetActive(ojDialogFuelList, true);
		isShowingDialogFuel = true;
		itemList.enabled = false;
		queueList.enabled = false;
		for(int i = 0; i < btList.Count; i++) {
			btList[i].isEnabled = false;
		}
		RefreshFuelList(true);
		fuelList.ResetPosition();
		fuelPanel.RebuildAllDrawCalls();
	}

	public void HideDialogFuel() {
		NGUITools.SetActive(ojDialogFuelList, false);
		for(int i = 0; i < btList.Count; i++) {
			btList[i].isEnabled = true;
		}
		isShowingDialogFuel = false;
		itemList.enabled = true;
		queueList.enabled = true;
	}

	/// <summary>
	/// Rebuilds the id list only when asked, by scanning every item id for a positive count and the
	/// fuel flag. The slots are then redrawn from that list in order.
	/// </summary>
	private void RefreshFuelList(bool isUpdateIdList) {
		if(isUpdateIdList) {
			fuelIdList.Clear();
			for(int i = 0; i < itemPackage.itemCountList.Length; i++) {
				if(itemPackage.itemCountList[i] > 0 &&
				   Item.itemPropertyList[i] != null && Item.itemPropertyList[i].isItemFue) {
					fuelIdList.Add(i);
				}
			}
		}
		for(int i = 0; i < uiFuelEntrys.Length; i++) {
			if(i < fuelIdList.Count) {
				uiFuelEntrys[i].gameObject.SetActiveRecursively(true);
				uiFuelEntrys[i].imgBt.spriteName = UIItemIconFactory.instance.spriteNames[fuelIdList[i]];
				uiFuelEntrys[i].txtNum.text = itemPackage.GetItemCount(fuelIdList[i]).ToString();
			} else {
				uiFuelEntrys[i].gameObject.SetActiveRecursively(false);
			}
		}
	}

	public void RefreshFuel() {
		// A negative energyItemId means no fuel is loaded, so the empty fuel button is shown
		// instead of the icon and count.
		if(itemConverter.energyItemId < 0) {
			btFuelIcon.gameObject.active = false;
			imgFuelButton.enabled = true;
			txtFuelNum.enabled = false;
		} else {
			btFuelIcon.gameObject.active = true;
			imgFuelButton.enabled = false;
			txtFuelNum.enabled = true;
			btFuelIcon.spriteName = UIItemIconFactory.instance.spriteNames[itemConverter.energyItemId];
			txtFuelNum.text = itemConverter.energyCount.ToString();
		}
	}

	/// <summary>
	/// Moves one unit of itemId from the package into the converter. Loading the same kind just
	/// adds one. Loading into an empty slot starts at one. Loading a different kind first pushes
	/// the old fuel back into the package: if all of it returns, one unit of the new kind replaces
	/// it; if only part returns, the old fuel stays with the remainder; if none returns, nothing
	/// changes.
	/// </summary>
	private void SetFuel(int itemId) {
		// 如果没有这个物品
		if(itemPackage.GetItemCount(itemId) <= 0) return;
		bool isGetNewFuelItem = false;
		// 和当前的燃料物品一致
		if(itemId == itemConverter.energyItemId) {
			itemPackage.RemoveItem(itemId, 1);
			itemConverter.energyCount++;
		} else {
			// 没有燃料，直接设置
			if(itemConverter.energyItemId == -1) {
				itemPackage.RemoveItem(itemId, 1);
				itemConverter.energyItemId = itemId;
				itemConverter.energyCount = 1;
			} else {
				// 燃料被取走的情况下添加新物品，后续列表避让
				if(itemPackage.itemCountList[itemConverter.energyItemId] <= 0) {
					// The old fuel is about to reappear in the package, so it will need a new slot
					// and the id list must be rebuilt.
					isGetNewFuelItem = true;
				}
				// 将旧燃料还回去
				int revertCount = itemPackage.AddItem(itemConverter.energyItemId, itemConverter.energyCount, -1);
				if(revertCount == itemConverter.energyCount) {
					itemPackage.RemoveItem(itemId, 1);
					itemConverter.energyItemId = itemId;
					itemConverter.energyCount = 1;
				} else if(revertCount > 0) {
					itemConverter.energyCount -= revertCount;
				} else {
					return;
				}
			}
		}
		if(World.instance.isTutorial == true) {
			TutorialManager.instance.IsFuelOK = true;
		}
		RefreshFuelList(isGetNewFuelItem);
		RefreshFuel();
	}

	/// <summary>
	/// Returns one unit at a time. A package count of 1 afterwards means that kind just reappeared,
	/// so the id list is rebuilt. When the last unit leaves, the slot is marked empty with -1.
	/// </summary>
	private void RevertFuel() {
		// 燃料不够了
		if(itemConverter.energyItemId < 0  ||  itemConverter.energyCount < 1) return;
		if(itemPackage.AddItem(itemConverter.energyItemId, 1, -1) < 1) return;
		itemConverter.energyCount--;
		RefreshFuelList(itemPackage.itemCountList[itemConverter.energyItemId] == 1);
		if(itemConverter.energyCount == 0) {
			itemConverter.energyItemId = -1;
		}
		RefreshFuel();
	}

	/// <summary>
	/// Returns the first row whose compound produces craftID, or null when none does.
	/// </summary>
	public NewUIItemCraftEntry GetCraftEntry(int craftID) {
		for(int i = 0; i < uiItemCraftEntrys.Length; i++) {
			if(CompundTable.GetCompund(itemIdList[i]).itemTo == craftID) {
				return uiItemCraftEntrys[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Searches only the slots that are shown, returning null when that fuel kind has none.
	/// </summary>
	public NewUIItemPackageEntry GetFuelEntry(int fuelID) {
		for(int i = 0; i < uiFuelEntrys.Length && i < fuelIdList.Count; i++) {
			if(fuelIdList[i] == fuelID) {
				return uiFuelEntrys[i];
			}
		}
		return null;
	}
}
