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
}
