using UnityEngine;

// The coin and gem packs sold through the phone's billing.
public class UIInAppPurchase : NewUIBase
{
	public GameObject ojCoinPacks;
	public GameObject ojGemPacks;

	public void Show(MoneyType moneyType, PurchaseCallBack callBack)
	{
		base.Show();
		NGUITools.SetActive(ojCoinPacks, moneyType == MoneyType.Coin);
		NGUITools.SetActive(ojGemPacks, moneyType == MoneyType.Gem);
	}
}
