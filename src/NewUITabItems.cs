/*
 * Runs the inventory tab. Views 0 to 5 are the fixed shortPackageItems, and views from 6 up are
 * created in a scroll grid, one per package slot up to currentCapacity, so itemEntrys[i] shows
 * package slot i. Clicking a view selects it and shows the item's name, brief and attribute bars.
 * Selecting a slot on the other side of the index-6 boundary from the previous selection swaps the
 * two items. After the package grows, InstanceNewItems adds the missing views and moves the expand
 * button behind them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewUITabItems : NewUITabBase
{
	public NewUIPackage uiPackage;

	public int currentSelect = -1;

	public Transform firstItemPos;

	public Vector2 itemPosOffset;

	public GameObject ojAddItemPackage;

	public GameObject prefabItem;

	public UIPanel scrollViewPanel;

	public UIScrollView itemScrollView;

	/// <summary>
	/// Columns in the bag grid; SetItemPos starts a new row after this many.
	/// </summary>
	public const int ITEM_COUNT_X = 10;

	public GameObject ojTabItems;

	public NewUIItemPackageEntry[] itemEntrys;

	public NewUIItemPackageEntry[] shortPackageItems;

	public UIItemName itemName;

	public UILabel itemDescription;

	public UISprite[] itemAttributeTitleArray;

	public UISprite[] itemAttributeArrayFore;

	public UISprite[] itemAttributeArrayBack;

	public string[] attributeNames;

	public GameObject buttonMask;

	/// <summary>
	/// Set once the views exist, so later InstanceItems calls return at once; InstanceNewItems
	/// handles growth instead.
	/// </summary>
	private bool hasInstanceItem;

	private void Start()
	{
		this.InstanceItems();
	}

	/// <summary>
	/// Start and Show both call this. It does nothing until the package exists, and does nothing
	/// after its first full run.
	/// </summary>
	public override void InstanceItems()
	{
		if (this.uiPackage.itemPackage == null)
		{
			return;
		}
		if (this.hasInstanceItem)
		{
			return;
		}
		this.hasInstanceItem = true;
		this.itemEntrys = new NewUIItemPackageEntry[this.uiPackage.itemPackage.currentCapacity];
		// Assumes a capacity of at least 6, since the first six views are taken from
		// shortPackageItems.
		for (int i = 0; i < 6; i++)
		{
			this.itemEntrys[i] = this.shortPackageItems[i];
		}
		for (int j = 6; j < this.uiPackage.itemPackage.currentCapacity; j++)
		{
			GameObject entryObject = NGUITools.AddChild(this.itemScrollView.gameObject, this.prefabItem);
			this.itemEntrys[j] = entryObject.GetComponent<NewUIItemPackageEntry>();
			this.itemEntrys[j].imgBt.GetComponent<UIPackageItemSelectEvent>().uiTabItems = this;
			// Bag views are numbered from 0 in the grid, so package slot j sits at grid index j -
			// 6; for example, slot 23 lands at grid index 17.
			int bagIndex = j - 6;
			this.SetItemPos(entryObject.transform, bagIndex);
			entryObject.name = "item" + bagIndex;
		}
		// At MAX_CAPACITY the expand button is destroyed; otherwise it takes the grid cell after
		// the last slot.
		if (this.itemEntrys.Length == ItemPackage.MAX_CAPACITY)
		{
			UnityEngine.Object.Destroy(this.ojAddItemPackage);
		}
		else
		{
			this.SetItemPos(this.ojAddItemPackage.transform, this.uiPackage.itemPackage.currentCapacity - 6);
		}
	}

	/// <summary>
	/// Keeps the existing views and creates only those for new slots. It then refreshes their
	/// contents and rebuilds the panel's draw calls so the new views render.
	/// </summary>
	public void InstanceNewItems()
	{
		if (this.itemEntrys.Length >= this.uiPackage.itemPackage.currentCapacity)
		{
			return;
		}
		NewUIItemPackageEntry[] newEntrys = new NewUIItemPackageEntry[this.uiPackage.itemPackage.currentCapacity];
		for (int i = 0; i < this.itemEntrys.Length; i++)
		{
			newEntrys[i] = this.itemEntrys[i];
		}
		for (int j = this.itemEntrys.Length; j < this.uiPackage.itemPackage.currentCapacity; j++)
		{
			GameObject entryObject = NGUITools.AddChild(this.itemScrollView.gameObject, this.prefabItem);
			newEntrys[j] = entryObject.GetComponent<NewUIItemPackageEntry>();
			newEntrys[j].imgBt.GetComponent<UIPackageItemSelectEvent>().uiTabItems = this;
			int bagIndex = j - 6;
			this.SetItemPos(entryObject.transform, bagIndex);
			entryObject.name = "item" + bagIndex;
		}
		if (newEntrys.Length == ItemPackage.MAX_CAPACITY)
		{
			UnityEngine.Object.Destroy(this.ojAddItemPackage);
		}
		else
		{
			this.SetItemPos(this.ojAddItemPackage.transform, this.uiPackage.itemPackage.currentCapacity - 6);
		}
		this.itemEntrys = newEntrys;
		this.RefreshPackage();
		this.scrollViewPanel.RebuildAllDrawCalls();
	}

	private void SetItemPos(Transform trans, int index)
	{
		// Row-major layout that keeps the transform's own z. For example, index 17 gives row 1,
		// column 7.
		int row = index / ITEM_COUNT_X;
		int column = index % ITEM_COUNT_X;
		trans.localPosition = this.firstItemPos.localPosition + new Vector3(column * this.itemPosOffset.x, row * this.itemPosOffset.y, trans.localPosition.z);
	}

	public override void Show()
	{
		this.itemName.itemName.enabled = false;
		this.itemDescription.enabled = false;
		this.SetItemSpecific(null);
		base.Show();
		// Outside the tutorial the button mask is turned off; in the tutorial, scrolling is
		// disabled instead.
		if (!MonoInstance<World>.instance.isTutorial)
		{
			this.buttonMask.active = false;
		}
		else
		{
			this.itemScrollView.enabled = false;
		}
		this.InstanceItems();
		this.ClearSelect();
		this.RefreshPackage();
		this.itemScrollView.ResetPosition();
	}

	private void ClearSelect()
	{
		if (this.currentSelect >= 0)
		{
			this.itemEntrys[this.currentSelect].SetUnselected();
		}
		this.currentSelect = -1;
		this.itemName.Hide();
		this.itemDescription.enabled = false;
		this.SetItemSpecific(null);
	}

	public void SetSelect(NewUIItemPackageEntry itemEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		for (int i = 0; i < this.itemEntrys.Length; i++)
		{
			if (this.itemEntrys[i] == itemEntry)
			{
				this.SetSelect(i);
				break;
			}
		}
	}

	/// <summary>
	/// Clicking the selected view again deselects it. Otherwise the new view is highlighted and
	/// described. If the earlier selection held an entry and the two indices fall on opposite sides
	/// of 6, SwitchItem swaps them and the selection is cleared. For example, slot 8 then slot 2
	/// swaps them, while slot 8 then slot 9 only moves the highlight.
	/// </summary>
	private void SetSelect(int i)
	{
		if (i < 0)
		{
			this.ClearSelect();
		}
		else
		{
			int previousSelect = this.currentSelect;
			this.currentSelect = i;
			if (previousSelect == this.currentSelect)
			{
				this.ClearSelect();
			}
			else
			{
				if (previousSelect >= 0)
				{
					this.itemEntrys[previousSelect].SetUnselected();
				}
				this.itemEntrys[this.currentSelect].SetSelected();
				ItemPackageEntry itemPackageEntry = this.uiPackage.itemPackage.GetItemPackageEntry(i);
				// A missing entry, a negative id or no property for the id leaves the info panel
				// empty.
				if (itemPackageEntry == null || itemPackageEntry.id < 0 || Item.itemPropertyList[itemPackageEntry.id] == null)
				{
					this.itemName.Hide();
					this.itemDescription.enabled = false;
					this.SetItemSpecific(null);
				}
				else
				{
					this.itemName.SetName(Item.itemPropertyList[itemPackageEntry.id].description.name);
					this.itemDescription.text = Item.itemPropertyList[itemPackageEntry.id].description.brief;
					this.itemDescription.enabled = true;
					this.SetItemSpecific(Item.itemPropertyList[itemPackageEntry.id].description.specific);
				}
				if (previousSelect != -1)
				{
					if (this.uiPackage.itemPackage.GetItemPackageEntry(previousSelect) != null)
					{
						if (previousSelect >= 6 && this.currentSelect < 6)
						{
							this.uiPackage.itemPackage.SwitchItem(previousSelect, this.currentSelect);
							this.RefreshPackage();
							this.ClearSelect();
						}
						else if (previousSelect < 6 && this.currentSelect >= 6)
						{
							this.uiPackage.itemPackage.SwitchItem(previousSelect, this.currentSelect);
							this.RefreshPackage();
							this.ClearSelect();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Redraws every slot from the package. A view is shown only when its entry has an id of 0 or
	/// more and a non-empty icon name; views without a durability bar skip the bar.
	/// </summary>
	public void RefreshPackage()
	{
		for (int i = 0; i < this.uiPackage.itemPackage.currentCapacity; i++)
		{
			ItemPackageEntry itemPackageEntry = this.uiPackage.itemPackage.GetItemPackageEntry(i);
			if (itemPackageEntry != null && itemPackageEntry.id >= 0)
			{
				if (!string.IsNullOrEmpty(MonoInstance<UIItemIconFactory>.instance.spriteNames[itemPackageEntry.id]))
				{
					this.itemEntrys[i].Show();
					this.itemEntrys[i].txtNum.text = itemPackageEntry.count.ToString();
					this.itemEntrys[i].imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[itemPackageEntry.id];
					if (this.itemEntrys[i].durabilityBar != null)
					{
						// The bar appears only for partial wear; for example, 45 of 90 fills it to
						// 0.5.
						if (itemPackageEntry.maxDurability > 0 && itemPackageEntry.maxDurability != itemPackageEntry.durability)
						{
							this.itemEntrys[i].durabilityBar.Show();
							this.itemEntrys[i].durabilityBar.SetDurability((float)itemPackageEntry.durability / itemPackageEntry.maxDurability);
						}
						else
						{
							this.itemEntrys[i].durabilityBar.Hide();
						}
					}
				}
				else
				{
					this.itemEntrys[i].Hide();
				}
			}
			else
			{
				this.itemEntrys[i].Hide();
			}
		}
	}

	/// <summary>
	/// Opens the purchase confirmation with the world package's expand price and currency, passing
	/// that package's Expand as the PurchaseCallBack.
	/// </summary>
	public void ExpandInventory()
	{
		int expandPrice = MonoInstance<World>.instance.itemPackage.GetExpandPrice();
		MoneyType expandMoneyType = MonoInstance<World>.instance.itemPackage.GetExpandMoneyType();
		MonoInstance<GameSceneController>.instance.uiPurchaseComfirmation.Show(GlobalStringManager.dict["purchase_add_inventory"], expandPrice, expandMoneyType, new PurchaseCallBack(MonoInstance<World>.instance.itemPackage.Expand), JumpType.Inventory);
	}

	/// <summary>
	/// Fills the attribute rows from itemSpecific; null or empty hides all rows. Attributes past
	/// the row count are skipped and rows past the attribute count are hidden; for example, 2
	/// attributes with 4 rows show rows 0 and 1 and hide 2 and 3. The title, fore and back arrays
	/// are indexed together, so their lengths must match.
	/// </summary>
	public void SetItemSpecific(List<ItemSpecific> itemSpecific)
	{
		if (itemSpecific == null || itemSpecific.Count == 0)
		{
			UISprite[] sprites = this.itemAttributeTitleArray;
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].enabled = false;
			}
			sprites = this.itemAttributeArrayFore;
			for (int j = 0; j < sprites.Length; j++)
			{
				sprites[j].enabled = false;
			}
			sprites = this.itemAttributeArrayBack;
			for (int k = 0; k < sprites.Length; k++)
			{
				sprites[k].enabled = false;
			}
		}
		else
		{
			for (int l = 0; l < itemSpecific.Count; l++)
			{
				if (l < this.itemAttributeArrayBack.Length)
				{
					this.itemAttributeTitleArray[l].enabled = true;
					// specificID picks the title sprite from attributeNames, and fillAmount sets
					// how far the bar is filled.
					this.itemAttributeTitleArray[l].spriteName = this.attributeNames[itemSpecific[l].specificID];
					this.itemAttributeArrayBack[l].enabled = true;
					this.itemAttributeArrayFore[l].fillAmount = itemSpecific[l].fillAmount;
					this.itemAttributeArrayFore[l].enabled = true;
				}
				base.uiPanel.RebuildAllDrawCalls();
			}
			for (int m = itemSpecific.Count; m < this.itemAttributeArrayBack.Length; m++)
			{
				UISprite title = this.itemAttributeTitleArray[m];
				this.itemAttributeArrayFore[m].enabled = false;
				this.itemAttributeArrayBack[m].enabled = false;
				title.enabled = false;
			}
		}
	}
}
