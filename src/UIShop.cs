/*
 * Shop screen that shows a fixed number of sale slots and a sell panel for one package item. Show
 * caches the World's shop and player before activating the object, so Update always has a shop.
 * Update moves the scroll arrows, counts down to the next restock and refreshes the stock when the
 * countdown reaches zero. Buying and selling go through Shop, and after either one the package
 * view and the money labels are refreshed.
 */
using UnityEngine;

public class UIShop : MonoBehaviour
{
	private const string SOLD_OUT_TEXT = "SOLD OUT";
	/// <summary>
	/// The sell amount never drops below this value and resets to it whenever a new item is chosen.
	/// </summary>
	private const int MIN_SELL_AMOUNT = 1;

	public UIShopPackage uiShopPackage;

	public UIShopSaleItemEntry[] saleItemList;

	public UISprite sellImgIcon;
	public UILabel sellTxtNum;
	public UILabel sellPrice;

	public UILabel playerCoins;
	public UILabel playerGems;
	
	public UIScrollView salesScrollView;
	public UIPanel salesScrollViewPanel;
	public UIArrowGroup leftArrow;
	public UIArrowGroup rightArrow;
	
	public string coinSpriteName;
	public string gemSpriteName;
	
	public UILabel leftTime;
	public float salesScrollExtWidth = 500;

	private Shop shop;
	private EntityPlayer player;

	private ItemPackageEntry sellItemEntry;
	private int sellAmount;
	
	/// <summary>
	/// Starts at -1 so the first Update always writes the countdown label.
	/// </summary>
	private int lastLeftSeconds = -1;
	System.Text.StringBuilder sbLeftTime; //00:00:00
	
	private void Awake()
	{
		sbLeftTime = new System.Text.StringBuilder(20);
	}

	public void Show()
	{
		shop = MonoInstance<World>.instance.shop;
		player = MonoInstance<World>.instance.player;
		NGUITools.SetActive (gameObject, true);
		uiShopPackage.Show ();
		salesScrollView.ResetPosition ();
		leftArrow.Hide ();
		rightArrow.Show ();
		RefreshSales (false);
		RefreshMoney ();
		ClearSellItem ();
	}
	
	public void Hide()
	{
		NGUITools.SetActive (gameObject, false);
	}

	public void RefreshSales(bool refreshItems = false)
	{
		// true asks the shop for new stock and scrolls back to the start; false only redraws the
		// current stock.
		if(refreshItems)
		{
			shop.RefreshSales();
			salesScrollView.ResetPosition();
		}
		// saleItemList must have at least Shop.SALE_COUNT slots.
		for(int i=0; i<Shop.SALE_COUNT; i++)
		{
			ShopEntry saleEntry = shop.GetSaleEntry(i);
			saleItemList[i].imgBt.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[saleEntry.itemID];
			saleItemList[i].txtNum.text = "x" + saleEntry.amount;
			saleItemList[i].imgPrice.spriteName = saleEntry.moneyType == MoneyType.Coin ? coinSpriteName : gemSpriteName;
			saleItemList[i].txtPrice.text = saleEntry.price.ToString();
			if(saleEntry.isSoldOut == true)
			{
				saleItemList[i].ShowSoldOut();
			}
			else
			{
				saleItemList[i].HideSoldOut();
			}
		}
	}
	
	public void RefreshMoney()
	{
		playerCoins.text = GlobalData.coins.ToString();
		playerGems.text = GlobalData.gems.ToString();
	}

	void Update()
	{
		// The arrows hide at either end of the scroll range; see SalesScrollBegin and
		// SalesScrollEnd.
		if(SalesScrollBegin())
			leftArrow.Hide();
		else
			leftArrow.Show();
		
		if(SalesScrollEnd())
			rightArrow.Hide();
		else
			rightArrow.Show();
		
		int leftSeconds = shop.GetLeftTime();
		// The label is rebuilt only when the second changes: 3725 seconds give h=1, m=125/60=2 and
		// s=5, shown as 01:02:05.
		if (lastLeftSeconds != leftSeconds) {
			int h = leftSeconds / (60 * 60);
			int m = leftSeconds % (60 * 60) / 60;
			int s = leftSeconds % 60;
			sbLeftTime.Length = 0;
			sbLeftTime.AppendFormat("{0:D2}:{1:D2}:{2:D2}", h, m, s);
			leftTime.text = sbLeftTime.ToString();
			lastLeftSeconds = leftSeconds;
		}
		// When the countdown reaches zero, the refresh time is reset and the stock is regenerated;
		// the reset must come first so the next Update does not see zero again.
		if(leftSeconds == 0)
		{
			shop.ResetLastRefreshTime();
			RefreshSales(true);
		}
	}

	private bool SalesScrollBegin()
	{
		// Counts as the start once the content is within 20 units of the panel's soft-clip edge.
		return salesScrollView.transform.localPosition.x >= salesScrollViewPanel.clipSoftness.x - 20;
	}
	
	private bool SalesScrollEnd()
	{
		// Counts as the end when the content has moved left past the soft clip plus
		// salesScrollExtWidth, with the same 20-unit tolerance.
		return salesScrollView.transform.localPosition.x <= -salesScrollViewPanel.clipSoftness.x - salesScrollExtWidth + 20;
	}

	public void SetSellItem(ItemPackageEntry itemEntry)
	{
		// A null entry or a negative id means an empty slot, so the sell panel is blanked.
		if(itemEntry == null || itemEntry.id < 0)
		{
			sellImgIcon.enabled = false;
			sellTxtNum.enabled = false;
			sellItemEntry = null;
			sellPrice.text = "0";

			return;
		}
		sellItemEntry = itemEntry;
		sellAmount = MIN_SELL_AMOUNT;
		sellImgIcon.spriteName = MonoInstance<UIItemIconFactory>.instance.spriteNames[itemEntry.id];
		sellTxtNum.text = "x" + sellAmount.ToString();
		// The price shown is the amount times the unit price, for example 3 items at 15 each show
		// 45.
		sellPrice.text = (sellAmount * Item.GetItemPrice(itemEntry.id)).ToString();
		sellImgIcon.enabled = true;
		sellTxtNum.enabled = true;
	}

	public void ClearSellItem()
	{
		sellItemEntry = null;
		sellAmount = MIN_SELL_AMOUNT;
		sellImgIcon.enabled = false;
		sellTxtNum.enabled = false;
		sellPrice.text = "0";
	}

	public void PlusSellAmount()
	{
		if(sellItemEntry == null || sellItemEntry.id < 0)
			return;
		// The amount is capped at the stack size of the chosen entry.
		if(sellAmount >= sellItemEntry.count)
			return;
		sellAmount ++;
		sellTxtNum.text = "x" + sellAmount.ToString();
		sellPrice.text = (sellAmount * Item.GetItemPrice(sellItemEntry.id)).ToString();
	}

	public void MinusSellAmount()
	{
		if(sellItemEntry == null || sellItemEntry.id < 0)
			return;
		if(sellAmount <= MIN_SELL_AMOUNT)
			return;
		sellAmount --;
		sellTxtNum.text = "x" + sellAmount.ToString();
		sellPrice.text = (sellAmount * Item.GetItemPrice(sellItemEntry.id)).ToString();
	}

	public void SellItem()
	{
		if(sellItemEntry == null || sellItemEntry.id < 0)
			return;
		shop.SellToShop(player, sellItemEntry, sellAmount);
		// The entry is checked again after the sale; if its id is now negative the panel is
		// cleared, otherwise the amount goes back to the minimum.
		if(sellItemEntry != null && sellItemEntry.id >= 0)
		{
			sellAmount = MIN_SELL_AMOUNT;
			sellTxtNum.text = "x" + sellAmount.ToString();
			sellPrice.text = (sellAmount * Item.GetItemPrice(sellItemEntry.id)).ToString();
		}
		else
		{
			ClearSellItem();
		}
		uiShopPackage.RefreshPackage();
		RefreshMoney();
	}

	public void BuyItem(UIShopSaleItemEntry saleEntry)
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		for(int i=0; i<Shop.SALE_COUNT; i++)
		{
			// The clicked slot is found by reference, and its position is the sale index passed to
			// the shop.
			if(saleEntry == saleItemList[i])
			{
				// A failed purchase leaves every view unchanged.
				if(shop.BuyFromShop(player, i) == false)
					return;
				RefreshSales();
				uiShopPackage.RefreshPackage();
				RefreshMoney();
				return;
			}
		}
	}
	
	public void HandleExitEvent()
	{
		Hide();
		MonoInstance<GameSceneController>.instance.uiPlaying.Show();
	}
	
	public void ShowInAppPurchaseCoin()
	{            
		MonoInstance<GameSceneController>.instance.uiInAppPurchase.Show(MoneyType.Coin,
		                                                                new PurchaseCallBack(RefreshMoney));
		Platform.FlurryPurchaseJump(0);
	}
	
	public void ShowInAppPurchaseGem()
	{
		MonoInstance<GameSceneController>.instance.uiInAppPurchase.Show(MoneyType.Gem,
		                                                                new PurchaseCallBack(RefreshMoney));
		Platform.FlurryPurchaseJump(1);
	}
}
