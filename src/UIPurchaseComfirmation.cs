/*
 * Confirmation dialog for spending coins or gems. Show stores the price, currency, callback and
 * jump type. OnComfirm either takes the money and runs the callback, or opens the in-app purchase
 * screen when the balance is short. Balances are read and written through GlobalData, and
 * RefreshMoney also updates the shop's labels when uiShop is set.
 */
using UnityEngine;

public class UIPurchaseComfirmation : MonoBehaviour
{
	public string coinSpriteName;
	public string gemSpriteName;
	
	public UILabel txtDescription;
	
	public UILabel txtPrice;
	
	public UISprite imgMoneyType;
	
	public UILabel txtCoin;
	public UILabel txtGem;
	
	public UIShop uiShop;
	
	protected int price;
	
	protected MoneyType moneyType;
	
	protected PurchaseCallBack purchaseCallBack;
	
	protected JumpType jumpType;
	
	public void Show(string description, int price, MoneyType moneyType, PurchaseCallBack callBack, JumpType jumpType)
	{
		txtDescription.text = description;
		this.price = price;
		this.moneyType = moneyType;
		purchaseCallBack = callBack;
		this.jumpType = jumpType;
		
		txtPrice.text = price.ToString();
		// Only Coin and Gem set an icon; any other currency keeps the sprite from the previous
		// Show.
		if(moneyType == MoneyType.Coin)
		{
			imgMoneyType.spriteName = coinSpriteName;
		}
		else if(moneyType == MoneyType.Gem)
		{
			imgMoneyType.spriteName = gemSpriteName;
		}
		NGUITools.SetActive(gameObject, true);
		RefreshMoney();
	}
	
	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	public void RefreshMoney()
	{
		txtCoin.text = GlobalData.coins.ToString();
		txtGem.text = GlobalData.gems.ToString();
		if(uiShop != null)
		uiShop.RefreshMoney();
	}
	
	public virtual void OnComfirm()
	{
		int money = moneyType == MoneyType.Coin ? GlobalData.coins : GlobalData.gems;
		// When short, the dialog stays open and the purchase screen calls RefreshMoney when it is
		// done, so the player can confirm again.
		if(money < price)
		{
			if(moneyType == MoneyType.Coin)
			{                    
				// The jump type given to Show is reported before the purchase screen opens.
				Platform.FlurryPurchaseJump((int)(jumpType));
				MonoInstance<GameSceneController>.instance.uiInAppPurchase.Show(MoneyType.Coin,
				                                                                new PurchaseCallBack(RefreshMoney));
			}
			else
			{
				Platform.FlurryPurchaseJump((int)(jumpType));
				MonoInstance<GameSceneController>.instance.uiInAppPurchase.Show(MoneyType.Gem,
				                                                                new PurchaseCallBack(RefreshMoney));
			}
			return;
		}
		// Money is taken before the callback runs, so the callback sees the reduced balance. The
		// callback must have been set by Show.
		if(moneyType == MoneyType.Coin)
			GlobalData.coins -= price;
		else
			GlobalData.gems -= price;
		purchaseCallBack();
		Hide();
	}
	
	public virtual void ShowInAppPurchaseCoin()
	{            
		MonoInstance<GameSceneController>.instance.uiInAppPurchase.Show(MoneyType.Coin,
		                                                                new PurchaseCallBack(RefreshMoney));
		// The coin shortcut always reports jump type 0, and the gem shortcut reports 1.
		Platform.FlurryPurchaseJump(0);
	}
	
	public virtual void ShowInAppPurchaseGem()
	{
		MonoInstance<GameSceneController>.instance.uiInAppPurchase.Show(MoneyType.Gem,
		                                                                new PurchaseCallBack(RefreshMoney));
		Platform.FlurryPurchaseJump(1);
	}
}
