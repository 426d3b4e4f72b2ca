using UnityEngine;

// The coin and gem packs sold through the phone's billing.
public class UIInAppPurchase : NewUIBase
{
	public GameObject ojCoinPacks;
	public GameObject ojGemPacks;
	public int[] coinPacks;	//the money each pack gives
	public int[] gemPacks;

	private MoneyType moneyType;
	private PurchaseCallBack purchaseCallBack;

	public void Show(MoneyType moneyType, PurchaseCallBack callBack)
	{
		this.moneyType = moneyType;
		purchaseCallBack = callBack;
		base.Show();
		NGUITools.SetActive(ojCoinPacks, moneyType == MoneyType.Coin);
		NGUITools.SetActive(ojGemPacks, moneyType == MoneyType.Gem);
	}

	// The money is added only when billing answers that the pack is paid.
	public void BuyPack(int packIndex)
	{
		MoneyType type = moneyType;
		Platform.Purchase(type + "Pack" + packIndex, paid =>
		{
			if (!paid)
				return;
			if (type == MoneyType.Coin)
				GlobalData.coins += coinPacks[packIndex];
			else
				GlobalData.gems += gemPacks[packIndex];
			GlobalDataFile.SaveData();
			purchaseCallBack();
		});
	}
}
