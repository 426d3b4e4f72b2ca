using System.Linq;
using UnityEngine;
using Xunit;

public class ItemsTests : GameRun
{
	World world;
	GameSceneController ui;

	void Begin()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		ui = MonoInstance<GameSceneController>.instance;
	}

	// a click as NGUI delivers it, then a frame
	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	void OpenPackage()
	{
		Click(ui.uiPlaying.imgPackage);
		Step();
	}

	[Fact]
	public void ThePackageButtonOpensThePackageItsTabsSwitchAndCloseGoesBackToPlaying()
	{
		Begin();
		NewUITabHolder tabs = ui.uiPackage.uiTabHolder;

		OpenPackage();
		Assert.True(ui.uiPackage.gameObject.activeSelf);
		Assert.False(ui.uiPlaying.gameObject.activeSelf);
		Assert.Equal(1, tabs.currentSelect);
		Assert.True(ui.uiTabItems.gameObject.activeSelf);
		Assert.Equal("bg_items", ui.uiPackage.background.spriteName);
		Click(tabs.btTabs[2]);
		Assert.True(ui.uiPackage.uiTabCrafting.gameObject.activeSelf);
		Assert.False(ui.uiTabItems.gameObject.activeSelf);
		Click(tabs.btTabs[0]);
		Assert.Equal(0, tabs.currentSelect);
		Assert.True(tabs.uiTabs[0].gameObject.activeSelf);

		Click(ui.uiPackage.imgClose);
		Assert.False(ui.uiPackage.gameObject.activeSelf);
		Assert.True(ui.uiPlaying.gameObject.activeSelf);
	}

	[Fact]
	public void ASelectedItemShowsItsNameTwoSlotsSwapBetweenHotBarAndBagAndTheBagExpandsOnlyForItsPrice()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		foreach (int id in new[] { 5, 4, 1, 2, 33, 258, 260 })
		{
			package.AddItem(id, 3);
		}
		OpenPackage();
		NewUITabItems tab = ui.uiTabItems;

		Click(tab.itemEntrys[6].imgBt);
		Assert.Equal("Wood Sword", tab.itemName.itemName.text);
		Assert.Equal("Strikes animals and monsters", tab.itemDescription.text);
		Click(tab.itemEntrys[0].imgBt);
		Assert.Equal(260, package.GetItemPackageEntry(0).id);
		Assert.Equal(5, package.GetItemPackageEntry(6).id);
		Assert.Equal("icon5", tab.itemEntrys[6].imgBt.spriteName);
		Assert.Equal("3", tab.itemEntrys[6].txtNum.text);

		GlobalData.gems = 5;
		Click(tab.ojAddItemPackage.GetComponent<UIButton>());
		Assert.True(ui.uiPurchaseComfirmation.gameObject.activeSelf);
		ui.uiPurchaseComfirmation.OnComfirm();
		Assert.True(ui.uiInAppPurchase.gameObject.activeSelf);
		Assert.Equal(26, package.currentCapacity);
		GlobalData.gems = 15;
		ui.uiPurchaseComfirmation.OnComfirm();
		Assert.Equal(36, package.currentCapacity);
		Assert.Equal(5, GlobalData.gems);
		Assert.Equal(36, tab.itemEntrys.Length);
	}
}
