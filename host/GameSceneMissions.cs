// The pause menu with its quest list, the shop, the purchase and in-app purchase panels and the video buttons, as
// the editor holds them: entry prefabs, the buttons' EventDelegates and event objects, and design values.
using System;
using UnityEngine;

public static partial class GameScene
{
	static partial void WireMissions(GameSceneController controller)
	{
		(controller.uiPlaying.btPause ??= Add<UIButton>("BtPause", controller.uiPlaying.transform)).onClick.Add(new EventDelegate(controller.OnPause));

		// the pause menu: one quest entry prefab, its claim button; resume and back to title
		UIPause pause = Shared<UIPause>();
		// The claim button's event is pointed at this entry before the entry becomes the pause
		// menu's prefabItem.
		UIQuestEntry quest = (UIQuestEntry)Prefab("QuestEntry", typeof(UIQuestEntry));
		quest.btComfirm.AddComponent<UIButton>();
		quest.btComfirm.AddComponent<UIEventListener>();
		quest.btComfirm.AddComponent<UIQuestCheckButtonEvent>().uiQuestEntry = quest;
		pause.prefabItem = quest.gameObject;
		// A design value for the pause menu's quest entries.
		pause.itemPosOffset = new Vector2(0f, -90f);
		Button("BtResume", pause.transform, controller.OnResume);
		Button("BtBackToTitle", pause.transform, controller.BackToTitle);

		// the shop: ten sales, the player's package, the amount, sell, refresh and top-up buttons
		UIShop shop = Shared<UIShop>();
		shop.saleItemList = new UIShopSaleItemEntry[Shop.SALE_COUNT];
		for (int i = 0; i < Shop.SALE_COUNT; i++)
		{
			// Sales are named Sale0 up to Sale(SALE_COUNT-1). Each one's select event holds the
			// entry it sits on.
			shop.saleItemList[i] = Add<UIShopSaleItemEntry>("Sale" + i, shop.transform);
			Attach<UIEventListener>(shop.saleItemList[i].gameObject);
			Attach<UIShopSaleSelectEvent>(shop.saleItemList[i].gameObject).saleEntry = shop.saleItemList[i];
		}
		shop.uiShopPackage = Add<UIShopPackage>("UIShopPackage", shop.transform);
		NewUIItemPackageEntry entry = (NewUIItemPackageEntry)Prefab("ShopPackageEntry", typeof(NewUIItemPackageEntry));
		entry.imgBt.gameObject.AddComponent<UIEventListener>();
		entry.durabilityBar = Child("DurabilityBar", entry.transform).gameObject.AddComponent<NewUIDurabilityBar>();
		Fill(entry.durabilityBar, entry.gameObject);
		shop.uiShopPackage.prefabItem = entry.gameObject;
		shop.uiShopPackage.itemPosOffset = new Vector2(60f, -60f);
		// There is one button per ChangeType value, named "Bt" plus the value's name, so a new
		// enum value brings a new button with it.
		foreach (UIShopChangeSellAmountButtonEvent.ChangeType change in Enum.GetValues(typeof(UIShopChangeSellAmountButtonEvent.ChangeType)))
		{
			UIShopChangeSellAmountButtonEvent button = Add<UIShopChangeSellAmountButtonEvent>("Bt" + change, shop.transform);
			Attach<UIEventListener>(button.gameObject);
			button.changeType = change;
		}
		UIShopRefreshSalesButtonEvent refresh = Add<UIShopRefreshSalesButtonEvent>("BtRefresh", shop.transform);
		Attach<UIEventListener>(refresh.gameObject);
		// Refreshing the sales costs 5 gems.
		refresh.price = 5;
		refresh.moneyType = MoneyType.Gem;
		Button("BtSell", shop.transform, shop.SellItem);
		Button("BtExit", shop.transform, shop.HandleExitEvent);
		Button("BtCoins", shop.transform, shop.ShowInAppPurchaseCoin);
		Button("BtGems", shop.transform, shop.ShowInAppPurchaseGem);
		VideoButton<TabVideo>("TabVideo", shop.transform, controller);

		// the purchase confirmation and the in-app purchase packs
		UIPurchaseComfirmation confirmation = Shared<UIPurchaseComfirmation>();
		Button("BtComfirm", confirmation.transform, confirmation.OnComfirm);
		Button("BtCancel", confirmation.transform, confirmation.Hide);
		Button("BtCoins", confirmation.transform, confirmation.ShowInAppPurchaseCoin);
		Button("BtGems", confirmation.transform, confirmation.ShowInAppPurchaseGem);
		UIInAppPurchase inApp = Shared<UIInAppPurchase>();
		// Three packs per currency, matching the three Pack buttons wired below.
		inApp.coinPacks = new[] { 500, 3000, 7000 };
		inApp.gemPacks = new[] { 10, 60, 140 };
		inApp.ojCoinPacks = Child("CoinPacks", inApp.transform).gameObject;
		inApp.ojGemPacks = Child("GemPacks", inApp.transform).gameObject;
		for (int i = 0; i < 3; i++)
		{
			// Each lambda needs its own copy of the index. A for loop's i is one variable for the
			// whole loop, so capturing it would make every button buy pack 3.
			int pack = i;
			Button("Pack" + i, inApp.ojCoinPacks.transform, () => inApp.BuyPack(pack));
			Button("Pack" + i, inApp.ojGemPacks.transform, () => inApp.BuyPack(pack));
		}
		Button("BtClose", inApp.transform, inApp.Hide);
		VideoButton<ShowAdBtn>("ShowAdBtn", inApp.transform, controller);

		// the video confirmation: what shows when a video is ready, and what shows when none is (each its text)
		Button("BtClose", controller.uiVideoComfirmation.transform, controller.uiVideoComfirmation.Hide);
		// Only the ready object sets flag; the NoVideo one keeps its flag as the component sets
		// it.
		CheckVideo ready = Add<CheckVideo>("VideoReady", controller.uiVideoComfirmation.transform);
		ready.flag = true;
		Add<UILabel>("Text", ready.transform);
		Add<UILabel>("Text", Add<CheckVideo>("NoVideo", controller.uiVideoComfirmation.transform).transform);
	}

	/// <summary>
	/// Adds a UIButton called name under parent and appends call to its onClick. Callers may append
	/// further delegates, as BtQuit does.
	/// </summary>
	static UIButton Button(string name, Transform parent, EventDelegate.Callback call)
	{
		UIButton button = Add<UIButton>(name, parent);
		button.onClick.Add(new EventDelegate(call));
		return button;
	}

	// A video button: its sprite and button, which open the video confirmation
	static T VideoButton<T>(string name, Transform parent, GameSceneController controller) where T : Component
	{
		// A click shows the video confirmation. The sprite and T go on the button's own object.
		UIButton button = Button(name, parent, controller.uiVideoComfirmation.Show);
		Attach<UISprite>(button.gameObject);
		return Attach<T>(button.gameObject);
	}
}
