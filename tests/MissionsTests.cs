using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionsTests : GameRun
{
	static GameSceneController Scene => GameSceneController.instance;

	/// <summary>
	/// OnClick is sent straight to the button, then a frame lets the UI react.
	/// </summary>
	static void Click(Component button)
	{
		UICamera.Notify(button.gameObject, "OnClick", null);
		Step();
	}

	/// <summary>
	/// The key goes down in one frame and up in the next, so the game sees a single press.
	/// </summary>
	static void PressEscape()
	{
		Input.SetKey(KeyCode.Escape, true);
		Step();
		Input.SetKey(KeyCode.Escape, false);
		Step();
	}

	/// <summary>
	/// With true, inactive children count too, such as the buttons of a closed panel.
	/// </summary>
	static Transform Find(Component panel, string name) => panel.GetComponentsInChildren<Transform>(true).First(child => child.name == name);

	/// <summary>
	/// An index into the missions active now.
	/// </summary>
	static Mission Active(int index) => MissionController.instance.ActivedMission[index].mission;

	[Fact]
	public void CollectingTheFirstMissionsSticksCompletesItAndItsRewardIsClaimedInThePauseMenuWhereAnUnfinishedOnesButtonPaysNothing()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		// One more frame lets the first mission's notice show.
		Step();
		Mission first = Active(0);
		Assert.Equal("Collect 4 wood sticks", Scene.uiMessage.txtNotice.text);

		// Tops the sticks up to exactly four, whatever the world began with.
		world.itemPackage.AddItem(258, 4 - world.itemPackage.GetItemCount(258));
		Step();
		Assert.True(first.IsCompleted);
		Assert.Equal("Collect 4 wood sticks is completed", Scene.uiMessage.txtNotice.text);
		Assert.True(Scene.uiMessage.imgCompleted.enabled);
		Assert.True(Scene.uiPlaying.imgMissionHint.enabled);

		int coins = GlobalData.coins;
		Click(Scene.uiPlaying.btPause);
		UIQuestEntry entry = Scene.uiPause.questEntrys[0];
		Assert.Equal("Collect 4 wood sticks", entry.description.text);
		Click(entry.btComfirm.transform);
		// The first mission pays 50 coins.
		Assert.Equal(coins + 50, GlobalData.coins);
		// Claiming the reward makes the next three missions active.
		Assert.Equal(new[] { "Bake 2 loaves of bread", "Defeat 3 wolves", "Activate 1 portal" },
			MissionController.instance.ActivedMission.Select(node => node.mission.GetDescription()));
		Assert.Equal("Defeat 3 wolves", Scene.uiPause.questEntrys[1].description.text);
		// an unfinished mission's button is disabled: a click on it pays nothing
		Mission wolves = Active(1);
		Step();
		Click(Scene.uiPause.questEntrys[1].btComfirm.transform);
		Assert.False(wolves.IsFinished);

		Click(Find(Scene.uiPause, "BtBackToTitle"));
		Host.Run(-1);
		StartWorld(new HostOptions { worldID = 0 });
		Step();
		Assert.Equal(3, MissionController.instance.ActivedMission.Count);
		// After the restart, node 0 reads back as finished.
		Assert.True(MissionController.instance.GetMissionData().GetNode(0).mission.IsFinished);
	}

	//A wolf beside the player, killed at one blow (a living takes no damage within a second of the game's start)
	static void KillWolf(World world)
	{
		// Waits for game time to pass one second, since a living takes no damage before that.
		RunUntil(() => TimeManager.instance.time > 1f);
		EntityLiving wolf = AnimalCreator.instance.Create(new AnimalCreateRequest(AnimalType.wolf, world.player.pos + new Vector3(3f, 0f, 0f), Quaternion.identity, 12f, world.timeTicks));
		// 100 damage kills the wolf at once.
		wolf.OnDamage(DamageType.Entity, 100f);
		Step();
	}

	static void FinishFirstMission(World world)
	{
		// Four more sticks finish the mission, whatever the package held.
		world.itemPackage.AddItem(258, 4);
		Step();
		// OnFinish claims the mission, so the next ones become active.
		Active(0).OnFinish();
		Step();
	}

	[Fact]
	public void KillsMadeBeforeTheKillMissionBecameActiveDoNotCountTowardIt()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		// This kill falls before the wolf mission is active.
		KillWolf(world);
		FinishFirstMission(world);
		Mission wolves = Active(1);
		Assert.Equal("0/3", wolves.GetProgress());

		KillWolf(world);
		KillWolf(world);
		Assert.False(wolves.IsCompleted);
		KillWolf(world);
		// Only the third kill after activation completes it.
		Assert.True(wolves.IsCompleted);
	}

	[Fact]
	public void BreakingCraftingAndKillingCountTowardTheAchievementsAndTheCountsAreReadBackAtTheNextStart()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		Achievement[] achievements = GlobalData.achievementManager.achievementArray;
		int[] before = achievements.Select(a => a.count).ToArray();
		// Eight blocks from the center axis in x and z, at y 112.
		Vector3i stone = new Vector3i(world.centerAxis.x + 8, 112, world.centerAxis.z + 8);
		world.map.SetBlockType(stone.x, stone.y, stone.z, BlockType.Stone);
		world.blockRemover.DigBlockAt(stone);
		world.itemPackage.AddItem(258, 1);
		world.itemPackage.AddItem(33, 2);
		// One stick and two of item 33 are the sword's materials.
		world.itemConverter.Convert(CompundTable.availableCompounds.First(compound => compound.itemTo == 260));
		KillWolf(world);
		// After one break, one craft and one kill, every achievement stands exactly one higher.
		Assert.Equal(before.Select(count => count + 1), achievements.Select(a => a.count));

		// The counts are saved, then zeroed in memory, so after the restart they must come from
		// the save.
		world.SaveWorldData(true);
		foreach (Achievement achievement in achievements)
		{
			achievement.count = 0;
		}
		StartWorld(new HostOptions { worldID = 0 });
		Assert.Equal(before.Select(count => count + 1), GlobalData.achievementManager.achievementArray.Select(a => a.count));
	}

	//Stands the player on a floor high in the air and taps the shop block set in front of his eyes
	static void TapShopBlock(World world)
	{
		Vector3i axis = world.centerAxis;
		for (int i = 0; i < 9; i++)
		{
			// i % 3 and i / 3 lay a 3 x 3 stone square at y 111, from axis + 7 to axis + 9; the
			// player at 8.5 stands on its middle block.
			world.map.SetBlockType(axis.x + 7 + i % 3, 111, axis.z + 7 + i / 3, BlockType.Stone);
		}
		world.player.Transport(new Vector3(8.5f, 112f, 8.5f));
		Frames(30);
		// The cell two blocks along the camera's gaze is where the shop block goes.
		Vector3 front = Camera.main.transform.position + Camera.main.transform.forward * 2f;
		world.map.SetBlockType(axis.x + MathHelper.FastFloor(front.x), MathHelper.FastFloor(front.y), axis.z + MathHelper.FastFloor(front.z), BlockType.Shop);
		Vector3 center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		// Press and release fall in separate frames, then two frames let the panel open.
		Input.SetMouse(center, true);
		Step();
		Input.SetMouse(center, false);
		Frames(2);
	}

	[Fact]
	public void TappingTheShopBlockOpensTheShopWhereASaleIsBoughtAndPackageItemsAreSoldWithTheAmountButtons()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		TapShopBlock(world);
		UIShop shop = Scene.uiShop;
		Assert.True(shop.gameObject.activeSelf);
		Assert.False(Scene.uiPlaying.gameObject.activeSelf);

		ShopEntry sale = world.shop.GetSaleEntry(0);
		int owned = world.itemPackage.GetItemCount(sale.itemID);
		// Both currencies hold the price, so the sale is paid whichever money it asks for, and
		// that money drops to 0.
		GlobalData.coins = GlobalData.gems = sale.price;
		Click(shop.saleItemList[0]);
		Assert.Equal(0, sale.moneyType == MoneyType.Coin ? GlobalData.coins : GlobalData.gems);
		Assert.Equal(owned + sale.amount, world.itemPackage.GetItemCount(sale.itemID));
		Assert.True(shop.saleItemList[0].imgSoldOut.enabled);

		// Leaves exactly three of item 5.
		world.itemPackage.AddItem(5, 3 - world.itemPackage.GetItemCount(5));
		int coins = GlobalData.coins;
		Click(shop.uiShopPackage.GetItemEntry(5).imgBt);
		Transform plus = Find(shop, "BtPlus");
		for (int i = 0; i < 3; i++)
		{
			// Each press goes down and up before the click.
			UICamera.Notify(plus.gameObject, "OnPress", true);
			UICamera.Notify(plus.gameObject, "OnPress", false);
			Click(plus);
		}
		// The sell amount reads x3, the whole stack.
		Assert.Equal("x3", shop.sellTxtNum.text);
		Click(Find(shop, "BtSell"));
		// The sale pays three times the item's price.
		Assert.Equal(coins + 3 * Item.GetItemPrice(5), GlobalData.coins);
		Assert.Equal(0, world.itemPackage.GetItemCount(5));
		Assert.Equal(GlobalData.coins.ToString(), shop.playerCoins.text);
	}

	static UIShop OpenShop()
	{
		// OnHit on the shop block opens the shop without a tap.
		Block.blocks[(int)BlockType.Shop].OnHit(null);
		Frames(2);
		return Scene.uiShop;
	}

	[Fact]
	public void ASaleIsRefusedWithoutEnoughMoney()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		UIShop shop = OpenShop();
		ShopEntry sale = world.shop.GetSaleEntry(0);
		int owned = world.itemPackage.GetItemCount(sale.itemID);
		// One below the price in both currencies, so neither can pay.
		GlobalData.coins = GlobalData.gems = sale.price - 1;

		Click(shop.saleItemList[0]);
		Assert.Equal(sale.price - 1, GlobalData.coins);
		Assert.Equal(sale.price - 1, GlobalData.gems);
		Assert.Equal(owned, world.itemPackage.GetItemCount(sale.itemID));
		Assert.False(shop.saleItemList[0].imgSoldOut.enabled);
	}

	[Fact]
	public void TheSalesAreDrawnAgainWhenTheRefreshTimerRunsOut()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		UIShop shop = OpenShop();
		// Cloned so that the old entries remain for comparison after a refresh replaces them.
		ShopEntry[] sales = (ShopEntry[])world.shop.sales.Clone();
		Step();
		// A frame before the timer runs out keeps the same sales.
		Assert.Equal(sales, world.shop.sales);

		// Setting the last refresh one full period back makes the timer run out on the next frame.
		world.shop.lastRefreshTime = System.DateTime.Now.AddSeconds(-Shop.REFRESH_SECONDS);
		Frames(2);
		Assert.All(sales, sale => Assert.DoesNotContain(sale, world.shop.sales));
		// Five seconds of slack allow for the frames run since the refresh.
		Assert.InRange(world.shop.GetLeftTime(), Shop.REFRESH_SECONDS - 5, Shop.REFRESH_SECONDS);
		Assert.NotEqual("00:00:00", shop.leftTime.text);
	}

	[Fact]
	public void ARefreshForAPriceIsConfirmedAndPaidAndWithoutTheGemsAPaidPackFromTheInAppPurchaseBuysThem()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		UIShop shop = OpenShop();
		ShopEntry[] sales = (ShopEntry[])world.shop.sales.Clone();
		GlobalData.gems = 5;
		Click(Find(shop, "BtRefresh"));
		UIPurchaseComfirmation confirmation = Scene.uiPurchaseComfirmation;
		Assert.True(confirmation.gameObject.activeSelf);
		// A refresh costs 5 gems.
		Assert.Equal("5", confirmation.txtPrice.text);
		Click(Find(confirmation, "BtComfirm"));
		Assert.Equal(0, GlobalData.gems);
		Assert.All(sales, sale => Assert.DoesNotContain(sale, world.shop.sales));
		Assert.False(confirmation.gameObject.activeSelf);

		sales = (ShopEntry[])world.shop.sales.Clone();
		// With 0 gems, the second refresh opens the gem packs and leaves the sales as they are.
		Click(Find(shop, "BtRefresh"));
		Click(Find(confirmation, "BtComfirm"));
		UIInAppPurchase inApp = Scene.uiInAppPurchase;
		Assert.True(inApp.gameObject.activeSelf);
		Assert.True(inApp.ojGemPacks.activeSelf);
		Assert.False(inApp.ojCoinPacks.activeSelf);
		Assert.Equal(sales, world.shop.sales);

		// Only after this is the next pack paid, so pack 0 adds gemPacks[0] to the 0 gems.
		Platform.PayNextPurchase();
		Click(Find(inApp.ojGemPacks.transform, "Pack0"));
		Assert.Equal(inApp.gemPacks[0], GlobalData.gems);
		Assert.Equal(GlobalData.gems.ToString(), confirmation.txtGem.text);
		Assert.Equal(GlobalData.gems.ToString(), shop.playerGems.text);
		Click(Find(inApp, "BtClose"));
		// Confirming again pays 5 of the new gems: gemPacks[0] - 5.
		Click(Find(confirmation, "BtComfirm"));
		Assert.Equal(inApp.gemPacks[0] - 5, GlobalData.gems);
		Assert.All(sales, sale => Assert.DoesNotContain(sale, world.shop.sales));
	}

	[Fact]
	public void AnUnpaidPackAddsNoMoney()
	{
		StartWorld(new HostOptions { worldID = 0 });
		UIShop shop = OpenShop();
		int coins = GlobalData.coins;
		Click(Find(shop, "BtCoins"));
		UIInAppPurchase inApp = Scene.uiInAppPurchase;
		Assert.True(inApp.ojCoinPacks.activeSelf);

		// Without PayNextPurchase no pack pays, so the coins stay the same.
		foreach (UIButton pack in inApp.ojCoinPacks.GetComponentsInChildren<UIButton>())
		{
			Click(pack);
		}
		Assert.Equal(coins, GlobalData.coins);
		Assert.Equal(coins.ToString(), shop.playerCoins.text);
	}

	[Fact]
	public void EscapeClosesTheTopMostPanelFirstThenPausesTheGameAndResumesItAndBackToTitleGoesThroughTheInterludeToTheTitle()
	{
		StartWorld(new HostOptions { worldID = 0 });
		UIShop shop = OpenShop();
		Click(Find(shop, "BtRefresh"));
		// The first press closes only the top-most panel, the confirmation.
		PressEscape();
		Assert.False(Scene.uiPurchaseComfirmation.gameObject.activeSelf);
		Assert.True(shop.gameObject.activeSelf);
		PressEscape();
		Assert.False(shop.gameObject.activeSelf);
		Assert.True(Scene.uiPlaying.gameObject.activeSelf);

		PressEscape();
		Assert.True(Scene.uiPause.gameObject.activeSelf);
		Assert.Equal(Active(0).GetDescription(), Scene.uiPause.questEntrys[0].description.text);
		Assert.False(Scene.adDisplayManager.isShowFullScreen);
		float time = TimeManager.instance.time;
		Frames(5);
		// While the game is paused, game time does not move.
		Assert.Equal(time, TimeManager.instance.time);
		PressEscape();
		Assert.False(Scene.uiPause.gameObject.activeSelf);
		Frames(5);
		Assert.True(TimeManager.instance.time > time);

		PressEscape();
		UICamera.Notify(Find(Scene.uiPause, "BtBackToTitle").gameObject, "OnClick", null);
		List<string> scenes = new List<string> { Application.loadedLevelName };
		// Runs until the host quits, noting each scene change.
		while (!EngineLoop.quitRequested)
		{
			Step();
			if (scenes[^1] != Application.loadedLevelName)
			{
				scenes.Add(Application.loadedLevelName);
			}
		}
		Assert.Equal(new[] { "interlude", "main" }, scenes);
		// The time scale is back to 1 after the pause.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheSoundAndMusicSwitchesSavedOffSilenceTheButtonsAndTheMusic()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		Assert.True(AudioManager.instance.backgroundMusic.enabled);
		Click(OpenShop().saleItemList[0]);
		Assert.True(AudioManager.instance.buttonAudioSource.isPlaying);
		GameSceneController.instance.BackToTitle();
		Host.Run(-1);

		// Both switches are turned off in PlayerPrefs before the restart, which reads them.
		PlayerPrefs.SetInt("SoundSwitch", 0);
		PlayerPrefs.SetInt("MusicSwitch", 0);
		StartWorld(new HostOptions { worldID = 0 });
		Assert.False(AudioManager.instance.backgroundMusic.enabled);
		Click(OpenShop().saleItemList[0]);
		Assert.False(AudioManager.instance.buttonAudioSource.isPlaying);
	}

	[Fact]
	public void WithNoVideoReadyTheVideoButtonsShowDisabledAndGrantNothing()
	{
		StartWorld(new HostOptions { worldID = 0 });
		PlayerPrefs.SetInt("VideoAdCount", 5);
		UIShop shop = OpenShop();
		Click(Find(shop, "BtGems"));
		Step();
		ShowAdBtn video = Find(Scene.uiInAppPurchase, "ShowAdBtn").GetComponent<ShowAdBtn>();
		TabVideo tab = Find(shop, "TabVideo").GetComponent<TabVideo>();
		Assert.True(video.gameObject.activeSelf);
		Assert.Equal(video.GetComponent<UIButton>().disabledColor, video.GetComponent<UISprite>().color);
		Assert.Equal(tab.GetComponent<UIButton>().disabledColor, tab.GetComponent<UISprite>().color);
		Assert.False(tab.color.enabled);
		Assert.True(video.coin.enabled);
		Assert.False(video.gem.enabled);

		int coins = GlobalData.coins, gems = GlobalData.gems;
		Click(video);
		Step();
		Assert.True(Scene.uiVideoComfirmation.gameObject.activeSelf);
		Assert.False(Find(Scene.uiVideoComfirmation, "VideoReady").GetChild(0).gameObject.activeSelf);
		Assert.True(Find(Scene.uiVideoComfirmation, "NoVideo").GetChild(0).gameObject.activeSelf);
		Assert.Equal(coins, GlobalData.coins);
		Assert.Equal(gems, GlobalData.gems);
	}

	[Fact]
	public void AMissionWithALevelPreconditionBecomesActiveOnlyOnceThePlayerHasThatLevel()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		FinishFirstMission(world);
		world.itemPackage.AddItem(306, 2);
		Step();
		Active(0).OnFinish();
		Step();
		Assert.Equal(new[] { "Defeat 3 wolves", "Activate 1 portal", "Learn 2 passive skills" },
			MissionController.instance.ActivedMission.Select(node => node.mission.GetDescription()));

		// Enough experience for level 2.
		world.player.skillManager.AddExperience(SkillManager.GetLevelExperience(2));
		Step();
		// The level-2 mission joins as the fourth active one.
		Assert.Equal("Explore the " + Biome.biomeList[2].name, Active(3).GetDescription());
	}

	[Fact]
	public void ASaleIsRefusedWithoutRoomInThePackage()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		UIShop shop = OpenShop();
		ShopEntry sale = world.shop.GetSaleEntry(0);
		// Fills the package with swords, one to a slot, until the capacity check stops returning
		// 0; the capacity bounds the loop.
		for (int i = 0; i < world.itemPackage.currentCapacity && world.itemPackage.CheckPackageCapacityForAddItem(sale.itemID, sale.amount) == 0; i++)
		{
			world.itemPackage.AddItem(260, 1);
		}
		int owned = world.itemPackage.GetItemCount(sale.itemID);
		GlobalData.coins = GlobalData.gems = sale.price;

		Click(shop.saleItemList[0]);
		Assert.Equal(GlobalStringManager.dict["error_package_full"], Scene.uiMessage.txtNotice.text);
		// The price stays unpaid.
		Assert.Equal(sale.price, sale.moneyType == MoneyType.Coin ? GlobalData.coins : GlobalData.gems);
		Assert.Equal(owned, world.itemPackage.GetItemCount(sale.itemID));
		Assert.False(sale.isSoldOut);
	}

	//The explore mission's biome is the first that differs from the start's, a thousand blocks at a time to the east
	[Fact]
	public void AnExploreMissionCompletesOnlyOnceThePlayerIsInItsBiome()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		Step();
		Vector3 home = world.player.pos + (Vector3)world.centerAxis;
		int x = 0, start = world.player.currentBiomeID;
		// Steps 1000 blocks east at a time until the biome changes.
		while (world.player.currentBiomeID == start)
		{
			x += 1000;
			world.TransportPlayer(home + new Vector3(x, 0, 0));
			RunUntil(() => world.isLoaded);
			Step();
		}
		// A mission for the biome just found, added by hand.
		TopologyNode node = new TopologyNode(new MissionExplore("Explore the {0}", 0, null, world.player.currentBiomeID, 60, 0, 100));
		// Goes back home first, so the mission becomes active outside its biome.
		world.TransportPlayer(home);
		RunUntil(() => world.isLoaded);
		Step();
		node.mission.SetActive();
		MissionController.instance.ActivedMission.Add(node);
		Step();
		Assert.False(node.mission.IsCompleted);

		world.TransportPlayer(home + new Vector3(x, 0, 0));
		RunUntil(() => world.isLoaded);
		// Two frames after loading let the mission see the new biome.
		Frames(2);
		Assert.True(node.mission.IsCompleted);
		Assert.Equal(node.mission.GetDescription() + " is completed", Scene.uiMessage.txtNotice.text);
	}
}
