/*
 * Drives the skill tab and the mount tab of the package through clicks, and checks their effect on
 * the player, the coins and what is saved. Click sends OnClick to a widget through UICamera and
 * steps a frame, and Find looks up a child by name, inactive ones included. OpenTab must run first
 * in each test: it sets world and ui, which the other members use. Reload returns to the title and
 * starts world 0 again, so the asserts after it see saved state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillsTests : GameRun
{
	GameSceneController ui;

	/// <summary>
	/// The Step lets the click's handlers run before the caller checks anything.
	/// </summary>
	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	/// <summary>
	/// First throws when no child has the name.
	/// </summary>
	static Transform Find(Component panel, string name) => panel.GetComponentsInChildren<Transform>(true).First(child => child.name == name);

	// starts the world with every mount locked, opens the package with its button and picks a tab (3 skill, 4 mount)
	void OpenTab(int tab)
	{
		// Cleared before the world starts, so the world always starts with every mount locked,
		// whatever an earlier test unlocked.
		System.Array.Clear(GlobalData.mountUnlockArray);
		world = StartWorld(new HostOptions { worldID = 0 });
		ui = GameSceneController.instance;
		Click(ui.uiPlaying.imgPackage);
		Step();
		Click(ui.uiPackage.uiTabHolder.btTabs[tab]);
		Assert.Equal(tab, ui.uiPackage.uiTabHolder.currentSelect);
	}

	/// <summary>
	/// Tab 3 cast to the skill tab; only valid after OpenTab(3).
	/// </summary>
	NewUITabSkill SkillTab => (NewUITabSkill)ui.uiPackage.uiTabHolder.uiTabs[3];

	[Fact]
	public void ExperienceRaisesTheLevelItsPointLearnsASkillThatSpeedsDiggingAndTheTreeResetsForItsPrice()
	{
		OpenTab(3);
		SkillManager skills = world.player.skillManager;
		NewUITabSkill tab = SkillTab;
		Assert.Equal("0", tab.skillPoints.text);
		skills.AddExperience(SkillManager.GetLevelExperience(1));
		Assert.Equal(1, skills.Level);
		// The tab is selected again before the skill point text is checked.
		Click(ui.uiPackage.uiTabHolder.btTabs[3]);
		Assert.Equal("1", tab.skillPoints.text);

		TopologyNode mission = new TopologyNode(new MissionSkill("Learn {0} passive skills", 1, null, SkillType.Passive, 50, 0, 100));
		// Added to the active missions, so learning a passive skill is checked against it.
		MissionController.instance.ActivedMission.Add(mission);
		Click(tab.passiveSkillEntrys[SkillTree.MINING].buttonEvent);
		Assert.Equal("Mining", tab.skillName.text);
		Assert.False(mission.mission.IsCompleted);
		Click(Find(tab, "BtUpgrade"));
		Assert.True(mission.mission.IsCompleted);
		// One point spent: none left, and Mining at level 1.
		Assert.Equal(("0", "1"), (tab.skillPoints.text, tab.passiveSkillEntrys[SkillTree.MINING].txtLevel.text));
		// Mining level 1 gives a pickaxe speed of 1.1, compared to 3 decimal places.
		Assert.Equal(1.1f, skills.PickaxeSpeedUp, 3);

		// Exactly the reset price, so the reset leaves 0 coins.
		GlobalData.coins = skills.skillTree.ResetMoney;
		Click(Find(tab, "BtReset"));
		// The reset only takes place after the confirmation dialog's button.
		Click(Find(ui.uiPurchaseComfirmation, "BtComfirm"));
		// The reset gives the point back and sets Mining to level 0.
		Assert.Equal((0, "1", "0"), (GlobalData.coins, tab.skillPoints.text, tab.passiveSkillEntrys[SkillTree.MINING].txtLevel.text));
		Assert.Equal(1f, skills.PickaxeSpeedUp);
	}

	[Fact]
	public void ASkillPointIsRefusedWhenNoneIsLeftAndTheResetWithoutTheMoney()
	{
		OpenTab(3);
		SkillManager skills = world.player.skillManager;
		NewUITabSkill tab = SkillTab;
		skills.AddExperience(SkillManager.GetLevelExperience(1));
		Click(tab.combatSkillEntrys[0].buttonEvent);
		Click(Find(tab, "BtUpgrade"));
		// A second upgrade with no point left is refused: the route stays at level 1.
		Click(Find(tab, "BtUpgrade"));
		Assert.Equal((1, 0), (skills.skillTree.combatSkills.routes[0][0].level, skills.SkillPoints));
		Assert.Equal(EnchantType.Fire, skills.enchantType);

		// One coin short: the confirmation opens the in-app purchase panel and the level stays.
		GlobalData.coins = skills.skillTree.ResetMoney - 1;
		Click(Find(tab, "BtReset"));
		Click(Find(ui.uiPurchaseComfirmation, "BtComfirm"));
		Assert.True(ui.uiInAppPurchase.gameObject.activeSelf);
		Assert.Equal(1, skills.skillTree.combatSkills.routes[0][0].level);

		Reload();
		skills = world.player.skillManager;
		Assert.Equal((1, 0, EnchantType.Fire), (skills.Level, skills.SkillPoints, skills.enchantType));
	}

	// back to the title, which saves, and the same world again
	void Reload()
	{
		GameSceneController.instance.BackToTitle();
		Host.Run(-1);
		world = StartWorld(new HostOptions { worldID = 0 });
	}

	NewUITabMount MountTab => ui.uiPackage.uiTabMount;

	[Fact]
	public void AMountIsBrowsedBoughtChosenFedForFavourAndSummonedBesideThePlayer()
	{
		OpenTab(4);
		NewUITabMount tab = MountTab;
		// Slot 4 of the tameable list holds the entity with id 12.
		TamedEntity horse = world.tamedEntityManager.entitiesCanBeTamed[4];
		Assert.Equal((0, "500"), (tab.selectedPage, tab.unlockPrice.text));
		Click(tab.pageNext);
		// The next page button moves from page 0 (price 500) to page 1 (price 300); the flag of
		// page 4 shows 1000 coins.
		Assert.Equal((1, "300"), (tab.selectedPage, tab.unlockPrice.text));
		Click(tab.pageFlag[4]);
		Assert.Equal((12, "1000", "coin"), (horse.id, tab.unlockPrice.text, tab.unlockMoneyType.spriteName));
		Assert.True(tab.lockedGroup.activeSelf && !tab.unlockedGroup.activeSelf);

		// Exactly the price, so the purchase leaves 0 coins.
		GlobalData.coins = 1000;
		Click(Find(tab, "BtBuy"));
		Click(Find(ui.uiPurchaseComfirmation, "BtComfirm"));
		Assert.Equal(0, GlobalData.coins);
		Assert.True(horse.isUnlocked && GlobalData.mountUnlockArray[4] && tab.unlockedGroup.activeSelf);
		// The summon button makes the unlocked mount the chosen one.
		Click(tab.imgSummonBack);
		Assert.Equal(4, world.tamedEntityManager.selectedEntity);
		Assert.True(tab.pageFlag[4].imgCheck.enabled && tab.selectedMountFlag.enabled);

		world.itemPackage.AddItem(284, 2);
		Click(tab.imgFeedItem);
		Assert.True(tab.ojDialogFeedList.activeSelf);
		Click(tab.GetFeedEntry(284).imgBt);
		// Of the 2 items given, one is fed, so 1 stays in the package.
		Assert.Equal((284, 1, 1), (horse.feedController.currentFeedItem, horse.feedController.currentFeedCount, world.itemPackage.GetItemCount(284)));
		float favour = horse.summoningFavorability;
		RunUntil(() => horse.feedController.currentFeedItem < 0, 300);
		// The favour rises by the item's summoningFavorInc once the feed finishes, compared to 0
		// decimal places.
		Assert.Equal(favour + Item.GetItemProperty(284).summoningFavorInc, horse.summoningFavorability, 0);

		Click(ui.uiPackage.imgClose);
		Click(ui.uiPlaying.objBtMount.transform);
		EntityLiving summoned = horse.summonedEntity;
		Assert.True(summoned is EntityHorse && summoned.isTamed && summoned.gameObject.activeSelf);
		// The summoned horse appears between 1 and 4 units from the player.
		Assert.InRange(Vector3.Distance(summoned.transform.position, world.player.pos), 1f, 4f);

		Reload();
		Assert.Equal(4, world.tamedEntityManager.selectedEntity);
		Assert.True(world.tamedEntityManager.entitiesCanBeTamed[4].isUnlocked);
		// Clears the unlock bit that the purchase set in the shared global array.
		GlobalData.mountUnlockArray[4] = false;
	}

	[Fact]
	public void BuyingAMountIsRefusedWithoutTheMoney()
	{
		OpenTab(4);
		// One coin below the 500 shown for page 0.
		GlobalData.coins = 499;
		Click(Find(MountTab, "BtBuy"));
		Click(Find(ui.uiPurchaseComfirmation, "BtComfirm"));
		Assert.True(ui.uiInAppPurchase.gameObject.activeSelf);
		Assert.Equal(499, GlobalData.coins);
		Assert.False(world.tamedEntityManager.entitiesCanBeTamed[0].isUnlocked);
	}
}
