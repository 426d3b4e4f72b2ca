using UnityEngine;

// The coin and gem packs sold through the phone's billing.
public class UIInAppPurchase : NewUIBase
{
	public GameObject ojCoinPacks;
	public GameObject ojGemPacks;

	private PurchaseCallBack purchaseCallBack;

	public void Show(MoneyType moneyType, PurchaseCallBack callBack)
	{
		purchaseCallBack = callBack;
		base.Show();
		NGUITools.SetActive(ojCoinPacks, moneyType == MoneyType.Coin);
		NGUITools.SetActive(ojGemPacks, moneyType == MoneyType.Gem);
	}

	public void BuyPack(int packIndex)
	{
		throw new System.NotImplementedException("Issue 8: billing");
	}
}
