/*
 * Lists the recipes that can be crafted by hand, or at a crafting table when isInCraftingTable is
 * set. It shows the chosen recipe's materials against the package and crafts it on the button.
 * InstanceItems builds the list rows once. Show then sorts allCompounds, filters them into
 * currentCompounds and fills the rows, so row i stands for currentCompounds[i]. Crafting either
 * offers the missing drawing for purchase, or converts the materials and refreshes both the list
 * and the materials.
 */
using UnityEngine;

public class NewUITabCrafting : NewUITabBase
{
	public bool isInCraftingTable;

	public Transform itemFirstPos;
	public float itemListOffset;
	public GameObject prefabItemList;
	public UIScrollView itemList;

	public UISprite[] imgMaterialIcons;
	public UILabel[] txtMaterialNums;

	// The craft button
	public UISprite imgCrafting;
	public UISprite imgCraftingTitle;

	private NewUIItemCraftEntry[] uiItemCraftEntrys;
	private Compound[] allCompounds;
	private Compound[] currentCompounds;
	private int currentCompoundsCount;
	/// <summary>
	/// -1 means no row is selected; RefreshMaterial then hides every material slot.
	/// </summary>
	private int itemListSelect = -1;

	public override void InstanceItems()
	{
		if (uiItemCraftEntrys != null)
		{
			return;
		}
		allCompounds = CompundTable.availableCompounds.ToArray();
		currentCompounds = new Compound[allCompounds.Length];
		// Rows are sized to leave out the furnace recipes; rows beyond currentCompoundsCount are
		// hidden in RefreshItemList.
		uiItemCraftEntrys = new NewUIItemCraftEntry[allCompounds.Length - CompundTable.GetFurnanceCompoundCount()];
		for (int i = 0; i < uiItemCraftEntrys.Length; i++)
		{
			GameObject uiCatalog = NGUITools.AddChild(itemList.gameObject, prefabItemList);
			// Rows stack from itemFirstPos, each itemListOffset further along y, so row 3 sits 3 *
			// itemListOffset away.
			uiCatalog.transform.localPosition = itemFirstPos.localPosition + new Vector3(0, itemListOffset * i, 0);
			uiItemCraftEntrys[i] = uiCatalog.GetComponent<NewUIItemCraftEntry>();
			uiItemCraftEntrys[i].imgBt.gameObject.AddComponent<UICompoundSelectButtonEvent>().uiTabCrafting = this;
		}
	}

	public override void Show()
	{
		base.Show();
		InstanceItems();
		// The selection is cleared before the refresh, since sorting can reorder currentCompounds
		// and an old index could then point at another recipe.
		itemListSelect = -1;
		MonoInstance<World>.instance.itemConverter.SortCompounds(allCompounds);
		RefreshItemList();
		RefreshMaterial();
		itemList.ResetPosition();
	}

	// Hand-made recipes: no furnace or oven, and the crafting table's only at one.
	private void RefreshItemList()
	{
		ItemConverter converter = MonoInstance<World>.instance.itemConverter;
		currentCompoundsCount = 0;
		for (int i = 0; i < allCompounds.Length; i++)
		{
			Compound c = allCompounds[i];
			if (!c.needFurnance && !c.needOven && (isInCraftingTable || !c.needCraftingTable))
			{
				// currentCompounds keeps the sorted order of allCompounds, and slots past
				// currentCompoundsCount keep stale entries that are never read.
				currentCompounds[currentCompoundsCount++] = c;
			}
		}
		for (int i = 0; i < uiItemCraftEntrys.Length; i++)
		{
			if (i < currentCompoundsCount)
			{
				Compound c = currentCompounds[i];
				uiItemCraftEntrys[i].imgIcon.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[c.itemTo];
				// The count shown is in output items: 3 possible crafts of a recipe making 4 items
				// shows 12.
				uiItemCraftEntrys[i].txtNum.text = (converter.GetCanConvertCompoundCount(c) * c.itemToCount).ToString();
				uiItemCraftEntrys[i].txtName.text = Item.itemPropertyList[c.itemTo].description.name;
				uiItemCraftEntrys[i].Show();
				uiItemCraftEntrys[i].SetType(converter.GetConvertType(c, true));
				if (i == itemListSelect)
				{
					uiItemCraftEntrys[i].SetSelected();
				}
				else
				{
					uiItemCraftEntrys[i].SetUnselected();
				}
			}
			else
			{
				uiItemCraftEntrys[i].Hide();
			}
		}
	}

	private void RefreshMaterial()
	{
		Compound c = itemListSelect < 0 ? null : currentCompounds[itemListSelect];
		for (int i = 0; i < imgMaterialIcons.Length; i++)
		{
			bool isShown = c != null && i < c.itemFromList.Length;
			imgMaterialIcons[i].enabled = isShown;
			txtMaterialNums[i].enabled = isShown;
			if (isShown)
			{
				imgMaterialIcons[i].spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[c.itemFromList[i]];
				txtMaterialNums[i].text = MonoInstance<World>.instance.itemPackage.GetItemCount(c.itemFromList[i]) + "/" + c.itemNeedCountList[i];
			}
		}
	}

	public void SetSelectItem(NewUIItemCraftEntry itemEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		// The row's position in uiItemCraftEntrys is also the recipe's index in currentCompounds.
		int index = System.Array.IndexOf(uiItemCraftEntrys, itemEntry);
		// Only the old row's highlight is cleared, instead of redrawing the whole list.
		if (itemListSelect >= 0)
		{
			uiItemCraftEntrys[itemListSelect].SetUnselected();
		}
		itemListSelect = index;
		itemEntry.SetSelected();
		if (MonoInstance<World>.instance.isTutorial)
		{
			uiPanel.RebuildAllDrawCalls();
			MonoInstance<TutorialManager>.instance.SelectCompound(currentCompounds[index]);
		}
		RefreshMaterial();
	}

	public NewUIItemCraftEntry GetCraftEntry(int craftID)
	{
		// Returns the first listed row that crafts item craftID, or null when no listed recipe
		// makes it.
		for (int i = 0; i < currentCompoundsCount; i++)
		{
			if (currentCompounds[i].itemTo == craftID)
			{
				return uiItemCraftEntrys[i];
			}
		}
		return null;
	}

	// The craft button (imgCrafting).
	public void HandleCraftEvent()
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		if (itemListSelect < 0)
		{
			return;
		}
		Compound c = currentCompounds[itemListSelect];
		// Without its drawing the recipe cannot be crafted; the purchase dialog gets
		// c.UnlockDrawing as its callback, and crafting stops here.
		if (!c.IsDrawingOK())
		{
			CompoundDrawing drawing = GlobalData.drawingArray[c.drawingID];
			MonoInstance<GameSceneController>.instance.uiPurchaseComfirmation.Show(GlobalStringManager.dict["purchase_buy_drawing"], drawing.price, drawing.moneyType, new PurchaseCallBack(c.UnlockDrawing), JumpType.Drawing);
			return;
		}
		ItemConverter converter = MonoInstance<World>.instance.itemConverter;
		// Converting changes package counts, so both the craftable totals and the material counts
		// are redrawn.
		if (converter.IsCompoundOk(c))
		{
			converter.Convert(c);
			RefreshItemList();
			RefreshMaterial();
		}
	}
}
