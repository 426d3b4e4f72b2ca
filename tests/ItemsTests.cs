/*
 * Tests the item package, crafting, furnace and oven converters, chests and armour by clicking
 * NGUI widgets through UICamera.Notify and stepping frames through GameRun. Each test starts with
 * Begin, which loads world 0 and keeps its scene controller in ui. Site then lays a floor and
 * places a block where the player looks, so Tap can open that block's panel. To check saving, a
 * test goes back to the title, runs the host once with Host.Run(-1), loads world 0 again in the
 * same data folder and compares what was read back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemsTests : GameRun
{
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

	// a stone floor high in the air (cleared above) with the player on it, and a block of that type where he looks, two blocks
	// ahead (on a stone if it is not on the floor); returns the block's world position
	Vector3i Site(BlockType type)
	{
		Vector3i c = world.centerAxis, block = Floor(3);
		world.map.SetBlockType(block.x, block.y - 1, block.z, BlockType.Stone);
		world.blockAdder.ChangeCurrentBlockType(type);
		// AddBlockAt takes a world position: the block's centre in x and z and a hair under its y,
		// so the point lies inside that block. It must report success.
		Assert.True(world.blockAdder.AddBlockAt(new Vector3(block.x - c.x + 0.5f, block.y - 0.01f - c.y, block.z - c.z + 0.5f)));
		Step();
		return block;
	}

	// a tap on the middle of the screen, where the player looks
	static void Tap()
	{
		Vector3 middle = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		// The mouse is pressed at the screen centre for one frame and released, then two more
		// frames let the hit take effect.
		Input.SetMouse(middle, true);
		Step();
		Input.SetMouse(middle, false);
		Frames(2);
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
		// The package opens on tab 1, with the items tab and its background showing.
		Assert.Equal(1, tabs.currentSelect);
		Assert.True(ui.uiTabItems.gameObject.activeSelf);
		Assert.Equal("bg_items", ui.uiPackage.background.spriteName);
		Click(tabs.btTabs[2]);
		Assert.True(ui.uiPackage.uiTabCrafting.gameObject.activeSelf);
		Assert.False(ui.uiTabItems.gameObject.activeSelf);
		Click(tabs.btTabs[4]);
		Assert.True(ui.uiPackage.uiTabMount.gameObject.activeSelf);
		Click(tabs.btTabs[0]);
		Assert.Equal(0, tabs.currentSelect);
		Assert.True(tabs.uiTabs[0].gameObject.activeSelf);
		Assert.False(ui.uiPackage.uiTabMount.gameObject.activeSelf);

		Click(ui.uiPackage.imgClose);
		Assert.False(ui.uiPackage.gameObject.activeSelf);
		Assert.True(ui.uiPlaying.gameObject.activeSelf);
	}

	[Fact]
	public void ASelectedItemShowsItsNameTwoSlotsSwapBetweenHotBarAndBagAndTheBagExpandsOnlyForItsPriceAndStaysExpanded()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		// The seven kinds, three of each, fill the slots in order. The swap below shows slot 0
		// holding id 5 and slot 6 holding 260.
		foreach (int id in new[] { 5, 4, 1, 2, 33, 258, 260 })
		{
			package.AddItem(id, 3);
		}
		OpenPackage();
		NewUITabItems tab = ui.uiTabItems;

		Click(tab.itemEntrys[6].imgBt);
		Assert.Equal("Wood Sword", tab.itemName.itemName.text);
		Assert.Equal("Strikes animals and monsters", tab.itemDescription.text);
		// Selecting slot 6 and then clicking slot 0 swaps the two entries, and slot 6's icon and
		// count follow.
		Click(tab.itemEntrys[0].imgBt);
		Assert.Equal(260, package.GetItemPackageEntry(0).id);
		Assert.Equal(5, package.GetItemPackageEntry(6).id);
		Assert.Equal("icon5", tab.itemEntrys[6].imgBt.spriteName);
		Assert.Equal("3", tab.itemEntrys[6].txtNum.text);

		// With 5 gems the expansion is refused: confirming opens the in-app purchase panel and the
		// capacity stays 26. With 15 gems it rises to 36, and 10 gems are spent.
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
		// Going back to the title and running the host once saves the world, so the next Begin
		// must find 36 slots and slot 6's icon again.
		GameSceneController.instance.BackToTitle();
		Host.Run(-1);

		Begin();
		OpenPackage();
		Assert.Equal((36, 36), (world.itemPackage.currentCapacity, ui.uiTabItems.itemEntrys.Length));
		Assert.Equal("icon5", ui.uiTabItems.itemEntrys[6].imgBt.spriteName);
	}

	[Fact]
	public void CraftingMakesTheProductFromTheMaterialsRefusesWithoutThemAndTheTableOffersItsOwnRecipes()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		package.AddItem(5, 1);
		package.AddItem(258, 1);
		OpenPackage();
		Click(ui.uiPackage.uiTabHolder.btTabs[2]);
		NewUITabCrafting crafting = ui.uiPackage.uiTabCrafting;
		// The package's own crafting tab offers no recipe for 260, but it offers one for 33.
		Assert.Null(crafting.GetCraftEntry(260));
		NewUIItemCraftEntry planks = crafting.GetCraftEntry(33);
		Click(planks.imgBt);

		// One item 5 makes four of 33. The entry's type then reads 1, and a second craft changes
		// nothing because the material is gone.
		Click(crafting.imgCrafting);
		Assert.Equal((0, 4), (package.GetItemCount(5), package.GetItemCount(33)));
		Assert.Equal(1, planks.type);
		Click(crafting.imgCrafting);
		Assert.Equal((0, 4), (package.GetItemCount(5), package.GetItemCount(33)));
		Click(ui.uiPackage.imgClose);

		// The tapped table stays in place, and the crafting tab opens with the table's recipes,
		// 260 among them.
		Vector3i table = Site(BlockType.CraftingTable);
		Tap();
		Assert.Equal(BlockType.CraftingTable, world.map.GetBlockType(table.x, table.y, table.z));
		Assert.True(crafting.gameObject.activeInHierarchy);
		Achievement swordsmith = GlobalData.achievementManager.achievementArray.Single(a => a is AchievementFabricate && a.id == 260);
		int crafted = swordsmith.count;
		Click(crafting.GetCraftEntry(260).imgBt);
		Click(crafting.imgCrafting);
		// The sword takes one 258 and two of the four 33, and it counts once toward its fabricate
		// achievement.
		Assert.Equal((1, 0, 2), (package.GetItemCount(260), package.GetItemCount(258), package.GetItemCount(33)));
		Assert.Equal(crafted + 1, swordsmith.count);
	}

	[Fact]
	public void AFurnaceTakesFuelMakesTheQueuedProductInItsTimeSellsAQueueSlotOnlyForItsPriceAndIsSavedWithTheWorld()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		package.AddItem(2, 3);
		package.AddItem(33, 5);
		Vector3i at = Site(BlockType.Furnance);
		Tap();
		NewUIConverter panel = ui.uiConverter;
		Assert.True(panel.gameObject.activeSelf && panel.titleFurnance.enabled);
		ItemTimedConverter converter = panel.itemConverter;

		// Two clicks on fuel 33 move two of the five into the converter.
		Click(panel.imgFuelButton);
		Click(panel.GetFuelEntry(33).imgBt);
		Click(panel.GetFuelEntry(33).imgBt);
		Assert.Equal((33, 2, 3), (converter.energyItemId, converter.energyCount, package.GetItemCount(33)));
		// A click on the fuel list's background closes the list.
		Click(panel.ojDialogFuelList.GetComponentsInChildren<UIConverterFuelBackgroundTouchEvent>()[0]);
		Assert.False(panel.isShowingDialogFuel);
		// Queueing product 7 twice takes two of the three item 2, and the queue entry shows 0 of 2
		// done.
		Click(panel.GetCraftEntry(7).imgBt);
		Click(panel.imgBtAdd);
		Click(panel.imgBtAdd);
		Assert.Equal(1, package.GetItemCount(2));
		Assert.Equal("0/2", panel.uiQueueEntrys[0].txtNum.text);
		RunUntil(() => converter.IsFuelBurning(), 60);
		Step();
		Assert.True(panel.imgFire.enabled);
		// By the time the first item is finished, one fuel unit has burnt out completely: one is
		// left, with no energy remaining from the burning one.
		RunUntil(() => converter.GetCurrentCompounds()[0].finished == 1, 400);
		Assert.Equal((1, 0), (converter.energyCount, converter.leftEnergy));
		Assert.Equal("1/2", panel.uiQueueEntrys[0].txtNum.text);
		// Clicking the queue entry collects the finished item into the package.
		Click(panel.uiQueueEntrys[0].imgBt);
		Assert.Equal(1, package.GetItemCount(7));

		// With no gems the queue slot sale is refused. With exactly GetExpandPrice gems the second
		// slot opens and the gems drop to zero.
		GlobalData.gems = 0;
		Click(panel.btAddQueueCount);
		ui.uiPurchaseComfirmation.OnComfirm();
		Assert.Equal(1, converter.GetActivedQueueCount());
		GlobalData.gems = converter.GetExpandPrice();
		ui.uiPurchaseComfirmation.OnComfirm();
		Assert.Equal((2, 0), (converter.GetActivedQueueCount(), GlobalData.gems));
		// Progress and fuel are noted just before leaving, and the reloaded converter must match
		// them exactly.
		CompoundBundle bundle = converter.GetCurrentCompounds()[0];
		(int count, int finished, int percentage, int energy, int left) = (bundle.count, bundle.finished, bundle.percentage, converter.energyCount, converter.leftEnergy);
		GameSceneController.instance.BackToTitle();
		Host.Run(-1);

		world = StartWorld(new HostOptions { worldID = 0 });
		converter = world.itemConverterCtrl.GetItemConverterByPos(at);
		bundle = converter.GetCurrentCompounds()[0];
		Assert.Equal((7, count, finished, percentage), (bundle.compound.itemTo, bundle.count, bundle.finished, bundle.percentage));
		Assert.Equal((2, 33, energy, left), (converter.GetActivedQueueCount(), converter.energyItemId, converter.energyCount, converter.leftEnergy));
	}

	[Fact]
	public void AChestOpensWhenTappedItsSlotsAndThePackagesSwapBothWaysAndItsContentsAreSavedWithTheWorld()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		package.AddItem(5, 7);
		package.AddItem(4, 4);
		Vector3i at = Site(BlockType.Chest);
		Tap();
		UIChest panel = ui.uiChest;
		Assert.True(panel.gameObject.activeSelf);
		ItemPackage chest = world.chestPackageController.GetPackage(at);

		// Selecting player slot 0 and then chest slot 3 moves all seven of item 5 into the chest.
		Click(panel.uiChestPlayerPackage.itemEntrys[0].imgBt);
		Click(panel.uiChestPackage.itemEntrys[3].imgBt);
		Assert.Equal((0, 7), (package.GetItemCount(5), chest.GetItemCount(5)));
		// Chest slot 3 then player slot 1 swaps the two. The chest's seven 5s go to player slot 1,
		// and the player's four 4s from that slot go to chest slot 3.
		Click(panel.uiChestPackage.itemEntrys[3].imgBt);
		Click(panel.uiChestPlayerPackage.itemEntrys[1].imgBt);
		Assert.Equal((5, 7), (package.GetItemPackageEntry(1).id, package.GetItemPackageEntry(1).count));
		Assert.Equal((4, 4), (chest.GetItemPackageEntry(3).id, chest.GetItemPackageEntry(3).count));
		Assert.Equal("icon4", panel.uiChestPackage.itemEntrys[3].imgBt.spriteName);
		Click(panel.imgClose);
		Assert.True(ui.uiPlaying.gameObject.activeSelf && !panel.gameObject.activeSelf);
		GameSceneController.instance.BackToTitle();
		Host.Run(-1);

		world = StartWorld(new HostOptions { worldID = 0 });
		chest = world.chestPackageController.GetPackage(at);
		Assert.Equal((4, 4), (chest.GetItemPackageEntry(3).id, chest.GetItemPackageEntry(3).count));
		Assert.Equal(4, chest.GetItemCount(4));
	}

	[Fact]
	public void ArmourPutOnInTheEquipTabLeavesThePackageRaisesTheDefenceComesOffWithASecondTapAndIsSaved()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		package.AddItem(268, 1);
		package.AddItem(269, 1);
		OpenPackage();
		Click(ui.uiPackage.uiTabHolder.btTabs[0]);
		NewUITabEquip tab = (NewUITabEquip)ui.uiPackage.uiTabHolder.uiTabs[0];
		ArmorManager armor = world.player.armorManager;

		// Tapping an armour slot lists the fitting items, and tapping the listed one puts it on.
		// With 268 and 269 worn, the defence totals 5.
		Click(tab.equipedArmor[0].imgBt);
		Assert.Equal("icon268", tab.armorPackage[0].imgBt.spriteName);
		Click(tab.armorPackage[0].imgBack);
		Click(tab.equipedArmor[1].imgBt);
		Click(tab.armorPackage[0].imgBack);
		Assert.Equal((268, 269, 5), (armor.GetItemId(0), armor.GetItemId(1), armor.GetTotalArmorDefense()));
		Assert.Equal((0, 0), (package.GetItemCount(268), package.GetItemCount(269)));
		Assert.Equal("5", world.player.uiPlayerStatus.txtDefense.text);
		// With that armour, 10 damage takes less than 10 health.
		world.player.OnDamage(DamageType.Entity, 10f, 0);
		Assert.True(world.player.GetHealth() > world.player.maxHealth - 10f);
		// A second tap on slot 1 takes 269 off and back into the package. Defence drops to 2, so
		// 269 gave 3.
		Click(tab.equipedArmor[1].imgBt);
		Assert.Equal((-1, 2, 1), (armor.GetItemId(1), armor.GetTotalArmorDefense(), package.GetItemCount(269)));
		GameSceneController.instance.BackToTitle();
		Host.Run(-1);

		world = StartWorld(new HostOptions { worldID = 0 });
		Assert.Equal((268, -1, 2), (world.player.armorManager.GetItemId(0), world.player.armorManager.GetItemId(1), world.player.armorManager.GetTotalArmorDefense()));
		Assert.Equal((0, 1), (world.itemPackage.GetItemCount(268), world.itemPackage.GetItemCount(269)));
	}

	[Fact]
	public void AStackHoldsAtMost64AToolTakesASlotOfItsOwnAndRemovingTakesFromTheLastSlotsFirst()
	{
		Begin();
		ItemPackage package = world.itemPackage;

		// 100 of item 33 fill a stack of 64 and a second of 36, and each of the two 260 takes a
		// slot of its own. Removing 40 then empties slot 1's 36 and takes 4 from slot 0, leaving
		// 60.
		Assert.Equal(100, package.AddItem(33, 100));
		Assert.Equal(2, package.AddItem(260, 2));
		Assert.Equal(new[] { 64, 36, 1, 1 }, Enumerable.Range(0, 4).Select(i => package.GetItemPackageEntry(i).count));
		package.RemoveItem(33, 40);
		Assert.Equal((60, null), (package.GetItemPackageEntry(0).count, package.GetItemPackageEntry(1)));
	}

	[Fact]
	public void AFullPackageRefusesACraftedProductWithTheCodesMessageAndTheMaterialsStay()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		package.AddItem(5, 1);
		// AddItem returns how many were added. Of the package's 26 slots, item 5 holds one, so
		// only 25 of the 30 tools fit and the package is full.
		Assert.Equal(25, package.AddItem(260, 30));
		OpenPackage();
		Click(ui.uiPackage.uiTabHolder.btTabs[2]);
		Click(ui.uiPackage.uiTabCrafting.GetCraftEntry(33).imgBt);

		// The craft is refused: item 5 stays and no 33 appears.
		Click(ui.uiPackage.uiTabCrafting.imgCrafting);
		Assert.Equal((1, 0), (package.GetItemCount(5), package.GetItemCount(33)));
		Assert.Equal(GlobalStringManager.dict["error_package_full"], ui.uiMessage.txtNotice.text);
	}

	[Fact]
	public void ARecipeNeedsEachOfItsMaterialsAndItsBlueprintWhichIsSoldOnlyForItsPrice()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		Compound saw = CompundTable.availableCompounds.Single(c => c.itemTo == 294);
		package.AddItem(315, 3);
		// GetConvertType reads 1 with only the 315s and 2 once 258 is added. Without its blueprint
		// the recipe is still not OK.
		Assert.Equal(1, world.itemConverter.GetConvertType(saw, false));
		package.AddItem(258, 1);
		Assert.Equal(2, world.itemConverter.GetConvertType(saw, false));
		Assert.False(world.itemConverter.IsCompoundOk(saw));
		Site(BlockType.CraftingTable);
		Tap();
		NewUITabCrafting crafting = ui.uiPackage.uiTabCrafting;
		Click(crafting.GetCraftEntry(294).imgBt);

		// With no coins the blueprint sale is refused. With exactly its price it is bought and
		// coins drop to zero, after which the craft uses the three 315 and the one 258.
		GlobalData.coins = 0;
		Click(crafting.imgCrafting);
		Assert.Equal(GlobalStringManager.dict["purchase_buy_drawing"], ui.uiPurchaseComfirmation.txtDescription.text);
		ui.uiPurchaseComfirmation.OnComfirm();
		Assert.False(saw.IsDrawingOK());
		GlobalData.coins = GlobalData.drawingArray[saw.drawingID].price;
		ui.uiPurchaseComfirmation.OnComfirm();
		Assert.True(saw.IsDrawingOK());
		Assert.Equal(0, GlobalData.coins);
		Click(crafting.imgCrafting);
		Assert.Equal((1, 0, 0), (package.GetItemCount(294), package.GetItemCount(315), package.GetItemCount(258)));
	}

	[Fact]
	public void AConverterWorksOnlyWhileFuelBurnsOneUnitATickTenTicksAnItemAndItsQueueIsLimited()
	{
		Begin();
		ItemPackage package = world.itemPackage;
		package.AddItem(2, 40);
		package.AddItem(285, 1);
		ItemTimedConverter converter = world.itemConverterCtrl.AddItemConverter(package);
		Compound glass = CompundTable.availableCompounds.Single(c => c.itemTo == 7);

		// Of 17 tries, 16 fit in the queue, each taking one item 2: 40 - 16 = 24.
		Assert.Equal(16, Enumerable.Range(0, 17).Count(_ => converter.AddAndUseCompound(glass)));
		Assert.Equal(24, package.GetItemCount(2));
		Assert.False(converter.AddAndUseCompound(CompundTable.availableCompounds.Single(c => c.itemTo == 314)));
		// With no fuel, 30 ticks make no progress.
		converter.UpdateTick(30);
		Assert.Equal(0, converter.GetCurrentCompounds()[0].percentage);
		// Two units of fuel 33 last for two items. 25 ticks finish two and leave the next at 0%,
		// and the fuel slot is emptied to -1.
		converter.energyItemId = 33;
		converter.energyCount = 2;
		converter.UpdateTick(25);
		CompoundBundle bundle = converter.GetCurrentCompounds()[0];
		Assert.Equal((2, 0), (bundle.finished, bundle.percentage));
		Assert.Equal((-1, 0, 0), (converter.energyItemId, converter.energyCount, converter.leftEnergy));
	}

	[Fact]
	public void AnOvenListsOnlyTheOvensRecipesAndOneWithoutItsConverterRefusesWithTheCodesMessage()
	{
		Begin();
		Vector3i at = Site(BlockType.Oven);
		Tap();
		NewUIConverter panel = ui.uiConverter;
		Assert.True(panel.titleOven.enabled && !panel.titleFurnance.enabled);
		// Every shown craft entry must be an oven recipe, and 306 must be among them.
		Assert.All(Enumerable.Range(0, panel.uiItemCraftEntrys.Length).Where(i => panel.uiItemCraftEntrys[i].gameObject.activeSelf), i => Assert.True(CompundTable.GetCompund(panel.itemIdList[i]).needOven));
		Assert.True(panel.GetCraftEntry(306).gameObject.activeSelf);
		Click(panel.imgClose);

		// With the converter at the oven's position unregistered, tapping the oven opens no panel
		// and shows the data-missing message instead.
		world.itemConverterCtrl.Unregister(at);
		Tap();
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(GlobalStringManager.dict["error_data_missing"], ui.uiMessage.txtNotice.text);
	}
}
