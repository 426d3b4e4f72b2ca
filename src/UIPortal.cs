/*
 * Portal window with two tabs, Main and Dungeon, listing the portals known to a PortalController
 * and letting the player pick one, rename the current one, toggle it, and travel. Initialize must
 * run first because it creates the entry list and hooks the name field's submit. Show(key) finds
 * the current portal by its block key, while ShowInBossStage uses the dungeon index remembered by
 * TransportTo. RefreshPortalList fills pooled UIPortalEntry rows, skipping the current portal and
 * inactive ones. currentSelectedIndex is a row slot, and each row's index field holds the portal's
 * list position; RefreshDungeonInfo and EnterCurrentSelectedPortal go from slot to list position
 * through that field.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPortal : NewUIBase
{
	/// <summary>
	/// Row pool size is kept a multiple of this value; see InstanceItems.
	/// </summary>
	private const int MIN_PORTAL_ENTRYS_COUNT = 5;
	
	public UIPanel uiPanel;
	
	public PortalController portalController;

	public UIScrollView portalList;
	public Transform listFirstPos;
	public float listOffset;
	public GameObject portalEntryPrefab;
	public UISprite imgCrystal;
	
	public UIInput inputField;
	
	private PortalInfo currentPortalInfo;
	
	private List<UIPortalEntry> uiPortalEntrys;
	
	public GameObject portalState;
	
	public GameObject dungeonDescription;
	
	public UISprite mainBackground;
	public UISprite mainTitle;
	public UISprite dungeonBackground;
	public UISprite dungeonTitle;
	
	public UIButton btDungeonTab;
	
	public UILabel txtDungeonDescription;
	public UILabel txtDungeonLevelLimited;
	
	public GameObject objNormalRewards;
	public GameObject objCoinRewards;
	
	public NewUIItemPackageEntry[] dungeonRequirements;
	public NewUIItemPackageEntry[] dungeonRewards;
	
	public UILabel coinRewards;
	
	public string normalTabSpriteName;
	public string highLightTabSpriteName;
	
	public string normalMainTitleSpriteName;
	public string highLightMainTitleSpriteName;
	public string normalDungeonTitleSpriteName;
	public string highLightDungeonTitleSpriteName;
	
	private PortalType portalType;
	
	/// <summary>
	/// List position of the dungeon portal last entered through TransportTo; ShowInBossStage reads
	/// it to set the current portal.
	/// </summary>
	private int dungeonPortalIndex;
	
	/// <summary>
	/// Slot in uiPortalEntrys of the highlighted row, or -1 when none is selected.
	/// </summary>
	private int currentSelectedIndex;
	
	public GameObject buttonMask;
	public GameObject itemListButtonMask;
	
	public bool IsActived()
	{
		// Throws if currentPortalInfo is null, which happens after Show(key) finds no portal for
		// the key.
		return currentPortalInfo.isActive;
	}
	
	public UIPortalEntry GetFirstPortalEntry()
	{
		// Needs at least one pooled row, so InstanceItems must have run and added rows before this
		// is called.
		return uiPortalEntrys[0];
	}
	
	public int CurrentSelected()
	{
		return currentSelectedIndex;
	}
	
	public PortalType GetCurrentPortalType()
	{
		return portalType;
	}
	
	public void UnlockPortal()
	{
		buttonMask.active = false;
		itemListButtonMask.active = false;
		portalList.enabled = true;
	}
	
	public void Initialize(PortalController portalController)
	{
		uiPortalEntrys = new List<UIPortalEntry>();
		
		this.portalController = portalController;
		
		// Renames happen only on submit; OnInputFinished writes the field's value into the current
		// portal's name.
		inputField.onSubmit.Add(new EventDelegate(OnInputFinished));
	}
	
	public void Show(Vector3i key)
	{	
		btDungeonTab.isEnabled = true;
		inputField.isEnabled = true;
		
		InstanceItems();
		
		base.Show();
		
		// In the tutorial the masks stay up until TutorialManager.unlockPortal is set, and the
		// list is frozen; UnlockPortal lifts both.
		if(MonoInstance<World>.instance.isTutorial == false || MonoInstance<TutorialManager>.instance.unlockPortal == true)
		{
			buttonMask.active = false;
			itemListButtonMask.active = false;
		}
		else
		{
			portalList.enabled = false;
		}
		
		// The tab is forced to Main before the key lookup, so RefreshPortalList(key) searches only
		// the main portal list.
		portalType = PortalType.Main;
		
		mainBackground.spriteName = highLightTabSpriteName;
		mainTitle.spriteName = highLightMainTitleSpriteName;
		dungeonBackground.spriteName = normalTabSpriteName;
		dungeonTitle.spriteName = normalDungeonTitleSpriteName;
		
		portalList.ResetPosition();
		
		currentSelectedIndex = -1;
		
		RefreshPortalList(key);
		
		NGUITools.SetActive(dungeonDescription, false);
	}
	
	public void ShowInBossStage()
	{
		btDungeonTab.isEnabled = false;
		inputField.isEnabled = false;
		
		InstanceItems();
		
		base.Show();
		
		// Unlike Show, the tutorial branch here leaves the list scroll enabled.
		if(MonoInstance<World>.instance.isTutorial == false || MonoInstance<TutorialManager>.instance.unlockPortal == true)
		{
			buttonMask.active = false;
			itemListButtonMask.active = false;
		}
		
		portalType = PortalType.Main;
		
		mainBackground.spriteName = highLightTabSpriteName;
		mainTitle.spriteName = highLightMainTitleSpriteName;
		dungeonBackground.spriteName = normalTabSpriteName;
		dungeonTitle.spriteName = normalDungeonTitleSpriteName;
		
		portalList.ResetPosition();
		
		currentSelectedIndex = -1;
		// Throws if no dungeon portal was ever entered and index 0 is out of range.
		currentPortalInfo = portalController.GetPortalList(PortalType.Dungeon)[dungeonPortalIndex];
		
		RefreshPortalList();
		
		NGUITools.SetActive(dungeonDescription, false);
	}
	
	public void SwitchTab(PortalType type)
	{
		// Clicking the tab already shown does nothing, so the selection and scroll position
		// survive.
		if(type == portalType)
			return;
		portalType = type;
		if(type == PortalType.Main)
		{
			NGUITools.SetActive(portalState, true);
			NGUITools.SetActive(dungeonDescription, false);
			
			mainBackground.spriteName = highLightTabSpriteName;
			mainTitle.spriteName = highLightMainTitleSpriteName;
			dungeonBackground.spriteName = normalTabSpriteName;
			dungeonTitle.spriteName = normalDungeonTitleSpriteName;
		}
		else
		{
			NGUITools.SetActive(portalState, false);
			NGUITools.SetActive(dungeonDescription, true);
			
			mainBackground.spriteName = normalTabSpriteName;
			mainTitle.spriteName = normalMainTitleSpriteName;
			dungeonBackground.spriteName = highLightTabSpriteName;
			dungeonTitle.spriteName = highLightDungeonTitleSpriteName;
			
			// Dungeon details are blanked because the selection is reset below and no dungeon is
			// picked yet.
			ClearDungeonInfo();
		}
		
		portalList.ResetPosition();
		
		currentSelectedIndex = -1;
		
		RefreshPortalList();
	}
	
	private void InstanceItems()
	{
		List<PortalInfo> mainPortalList = portalController.GetPortalList(PortalType.Main);
		List<PortalInfo> dungeonPortalList = portalController.GetPortalList(PortalType.Dungeon);
		
		int length = mainPortalList.Count;
		if(length < dungeonPortalList.Count)
			length = dungeonPortalList.Count;
		int instanceCount = 0;
		if(uiPortalEntrys.Count < length)
		{
			// Grows the pool to a multiple of five strictly above the longer of the two lists:
			// with 7 portals and no rows, (7/5+1)*5 - 0 = 10 rows are created.
			instanceCount = (length/MIN_PORTAL_ENTRYS_COUNT+1) * MIN_PORTAL_ENTRYS_COUNT - uiPortalEntrys.Count;
		}
		
		int currentLength = uiPortalEntrys.Count;
		for(int i=0; i<instanceCount; i++)
		{
			GameObject item = NGUITools.AddChild(portalList.gameObject, portalEntryPrefab);
			// New rows continue below the existing ones, so row k sits at listOffset*k from the
			// first position.
			item.transform.localPosition = listFirstPos.localPosition + new Vector3(0, listOffset*(i+currentLength), 0);
			UIPortalEntry newPortal = item.GetComponent<UIPortalEntry>();
			newPortal.uiPortal = this;
			uiPortalEntrys.Add (newPortal);
		}
	}
	
	private void RefreshPortalList(Vector3i key)
	{
		currentPortalInfo = null;
		List<PortalInfo> portalList = portalController.GetPortalList(portalType);
		for(int i=0; i<portalList.Count; i++)
		{
			if(portalList[i].key == key)
			{
				currentPortalInfo = portalList[i];
				break;
			}
		}
		// With no portal at the key, the whole interface is closed and currentPortalInfo stays
		// null.
		if(currentPortalInfo == null)
		{
			MonoInstance<GameSceneController>.instance.HidePortalInterface();
			return;
		}
		RefreshPortalList();
	}
	
	/// <summary>
	/// Uses two cursors, i for the row slot and index for the portal list. Skipping a portal
	/// advances index and undoes the loop's i++, so the same row is tried with the next portal.
	/// With portals [current, inactive, C, D] and 5 rows, row 0 gets C (index 2), row 1 gets D
	/// (index 3), and rows 2 to 4 are hidden.
	/// </summary>
	private void RefreshPortalList()
	{
		List<PortalInfo> portalList = portalController.GetPortalList(portalType);
		int index = 0;
		for(int i=0; i<uiPortalEntrys.Count; i++)
		{
			if(index >= portalList.Count)
			{
				uiPortalEntrys[i].Hide();
			}
			else
			{
				if(portalList[index] == currentPortalInfo)
				{
					index++;
					i--;
				}
				else if(portalList[index].isActive == false)
				{
					index++;
					i--;
				}
				else
				{
					if(portalType == PortalType.Main)
					{
						// Arguments are evaluated left to right, so the first argument is the
						// position before index++ and the name comes from that same portal. Main
						// rows are usable only when the current portal is active.
						uiPortalEntrys[i].ResetPortal(index, portalList[index++].name.ToString(),
						                                      currentPortalInfo.isActive, i == currentSelectedIndex);
					}
					else
					{
						// Dungeon rows also need the controller's own state check for that dungeon
						// portal.
						uiPortalEntrys[i].ResetPortal(index, portalList[index].name.ToString(),
						                                      portalController.CheckDungeonPortalState(
						                                      portalList[index]) && currentPortalInfo.isActive, i == currentSelectedIndex);
						index++;
					}
				}
			}
		}
		// The crystal and the name field always reflect the current portal, not the selected row,
		// so currentPortalInfo must be set before this runs.
		imgCrystal.enabled = currentPortalInfo.isActive;
		inputField.defaultText = currentPortalInfo.name.ToString();
		inputField.value = currentPortalInfo.name.ToString();
		inputField.label.text = currentPortalInfo.name.ToString();
		uiPanel.RebuildAllDrawCalls();
	}
	
	private void OnInputFinished()
	{
		// The name is cleared and refilled in place, so every holder of this PortalInfo sees the
		// new name.
		currentPortalInfo.name.Length = 0;
		currentPortalInfo.name.Append(inputField.value);
	}
	
	public UISprite imgPortalState;
	public UISprite imgPortalEnter;
	public UISprite imgPortalEnterTitle;
	
	public UISprite imgTabDungeon;
	public UISprite imgDungeonTitle;
	
	public void ChangePortalState()
	{
		// Portals cannot be toggled while in a boss stage.
		if(MonoInstance<World>.instance.isInBossStage)
			return;
		ItemPackage itemPackage = MonoInstance<World>.instance.itemPackage;
		if(currentPortalInfo.isActive)
		{
			// A capacity result of zero or less is taken as room for one amethyst ore; only then
			// is the portal base destroyed and the ore given back, otherwise a package-full error
			// is shown.
			if(itemPackage.CheckPackageCapacityForAddItem(Item.amethystOre.id, 1)<=0)
			{
				portalController.Destroy (currentPortalInfo.key, BlockType.PortalBase);
				itemPackage.AddItem(Item.amethystOre.id , 1);
			}
			else
			{
				MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_package_full"]);
			}
		}
		else
		{
			// Creation is left to the controller; the refresh below shows whatever state results.
			portalController.TryCreate(currentPortalInfo.key);
		}
		RefreshPortalList();
	}
	
	public void SetSelect(UIPortalEntry portalEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		bool selectChanged = false;
		for(int i=0; i<uiPortalEntrys.Count; i++)
		{
			if(uiPortalEntrys[i] == portalEntry)
			{
				// Tapping the row that is already selected plays the sound but triggers no
				// refresh.
				if(currentSelectedIndex != i)
				{
					selectChanged = true;
				}
				currentSelectedIndex = i;
				break;
			}
		}
		if(selectChanged == true)
		{
			if(portalType == PortalType.Dungeon)
			{
				RefreshDungeonInfo();
			}
			RefreshPortalList();
		}
	}
	
	public void TransportTo(int index)
	{
		if(portalType == PortalType.Main)
		{
			List<PortalInfo> portalList = portalController.GetPortalList(portalType);
			// The player lands one unit above the portal block, with x and z each shifted by a
			// random amount between -0.5 and 1.5.
			Vector3 position = (Vector3)portalList[index].key + new Vector3(Random.Range(-0.5f, 1.5f), 1 , Random.Range(-0.5f, 1.5f));
			MonoInstance<World>.instance.TransportPlayer(position);
			MonoInstance<GameSceneController>.instance.HidePortalInterface();
		}
		else
		{
			// Stored so ShowInBossStage can find this dungeon's portal again.
			dungeonPortalIndex = index;
			List<PortalInfo> portalList = portalController.GetPortalList(portalType);
			// The cast yields null if the entry is not a DungeonPortalInfo; that null is passed on
			// as it is.
			MonoInstance<World>.instance.EnterBossStage(portalList[index] as DungeonPortalInfo, index);
			MonoInstance<GameSceneController>.instance.HidePortalInterface();
		}
	}

	public void EnterCurrentSelectedPortal()
	{
		if(currentSelectedIndex < 0)
		{
			MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_portal_not_select"]);
			return;
		}

		for(int i=0; i<uiPortalEntrys.Count; i++)
		{
			// If currentSelectedIndex is past the pool size, no row matches and nothing happens.
			if(i == currentSelectedIndex)
			{
				// isActived is the flag written by ResetPortal in the last refresh, so it follows
				// the rules in RefreshPortalList.
				if(uiPortalEntrys[i].isActived == false)
				{
					if(portalType == PortalType.Main)
					{
						MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_portal_unative"]);
					}
					else
					{
						MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_dungeon_unsatisfied"]);
					}
					return;
				}
				// The row's stored list position is passed, not the slot.
				TransportTo(uiPortalEntrys[i].index);
				return;
			}
		}
	}
	
	private void RefreshDungeonInfo()
	{
		if(currentSelectedIndex < 0)
		{
			ClearDungeonInfo();
			return;
		}
		// The selected slot is turned into the portal's list position through the row's index
		// field.
		int index = uiPortalEntrys[currentSelectedIndex].index;
				
		List<PortalInfo> portalList = portalController.GetPortalList(portalType);
		DungeonPortalInfo portalInfo = portalList[index] as DungeonPortalInfo;
		if(portalInfo == null)
			return;
		DungeonInfo dungeonInfo = portalInfo.dungeonInfo;
		if(dungeonInfo == null)
			return;
		
		txtDungeonDescription.text = dungeonInfo.description;
		txtDungeonLevelLimited.text = dungeonInfo.levelLimit.ToString();
		
		// Only as many requirements as there are UI slots are shown; extra slots are hidden.
		int count = Mathf.Min (dungeonInfo.consumableItems.Count, dungeonRequirements.Length);
		int i, j;
		for(i=0; i<dungeonRequirements.Length; i++)
		{
			if(i<count)
			{
				dungeonRequirements[i].Show();
				dungeonRequirements[i].txtNum.text = dungeonInfo.consumableItems[i].count.ToString();
				// Each requirement reads "owned/needed", for example 2/5 when the package holds 2
				// of an item that needs 5.
				dungeonRequirements[i].txtNum.text = MonoInstance<World>.instance.itemPackage.GetItemCount(dungeonInfo.consumableItems[i].id)
															+ "/" + dungeonInfo.consumableItems[i].count.ToString();
				dungeonRequirements[i].imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[dungeonInfo.consumableItems[i].id];
			}
			else
			{
				dungeonRequirements[i].Hide();
			}
		}
		
		// Coin rewards take priority: if any are set, the item drop icons are not shown at all.
		if(dungeonInfo.coinRewards>0)
		{
			NGUITools.SetActive(objCoinRewards, true);
			NGUITools.SetActive(objNormalRewards, false);
			coinRewards.text = "x" + dungeonInfo.coinRewards;
		}
		else
		{
			NGUITools.SetActive(objCoinRewards, false);
			NGUITools.SetActive(objNormalRewards, true);
			count = Mathf.Min (dungeonInfo.uniqueDropoutItemIDs.Count, dungeonRewards.Length);
			for(j=0; j<dungeonRewards.Length; j++)
			{
				if(j<count)
				{
					dungeonRewards[j].Show();
					dungeonRewards[j].imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[dungeonInfo.uniqueDropoutItemIDs[j]];
				}
				else
				{
					dungeonRewards[j].Hide();
				}
			}
		}
	}
	private void ClearDungeonInfo()
	{
		int i, j;
		// Only the coin panel is hidden here; the normal rewards panel keeps its last active state
		// while its slots are hidden.
		txtDungeonLevelLimited.text =
			txtDungeonDescription.text = string.Empty;
		NGUITools.SetActive(objCoinRewards, false);
		for(i=0; i<dungeonRequirements.Length; i++)
		{
			dungeonRequirements[i].Hide();
		}
		for(j=0; j<dungeonRewards.Length; j++)
		{
			dungeonRewards[j].Hide();
		}
	}
}
