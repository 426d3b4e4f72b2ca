using System.Linq;
using UnityEngine;
using Xunit;

public class SkillsTests : GameRun
{
	World world;
	GameSceneController ui;

	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	static Transform Find(Component panel, string name) => panel.GetComponentsInChildren<Transform>(true).First(child => child.name == name);

	// starts the world, opens the package with its button and picks a tab (3 skill, 4 mount)
	void OpenTab(int tab)
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		ui = GameSceneController.instance;
		Click(ui.uiPlaying.imgPackage);
		Step();
		Click(ui.uiPackage.uiTabHolder.btTabs[tab]);
		Assert.Equal(tab, ui.uiPackage.uiTabHolder.currentSelect);
	}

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
		Click(ui.uiPackage.uiTabHolder.btTabs[3]);
		Assert.Equal("1", tab.skillPoints.text);

		Click(tab.passiveSkillEntrys[SkillTree.MINING].buttonEvent);
		Assert.Equal("Mining", tab.skillName.text);
		Click(Find(tab, "BtUpgrade"));
		Assert.Equal(("0", "1"), (tab.skillPoints.text, tab.passiveSkillEntrys[SkillTree.MINING].txtLevel.text));
		Assert.Equal(1.1f, skills.PickaxeSpeedUp, 3);

		GlobalData.coins = skills.skillTree.ResetMoney;
		Click(Find(tab, "BtReset"));
		Click(Find(ui.uiPurchaseComfirmation, "BtComfirm"));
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
		Click(Find(tab, "BtUpgrade"));
		Assert.Equal((1, 0), (skills.skillTree.combatSkills.routes[0][0].level, skills.SkillPoints));
		Assert.Equal(EnchantType.Fire, skills.enchantType);

		GlobalData.coins = skills.skillTree.ResetMoney - 1;
		Click(Find(tab, "BtReset"));
		Click(Find(ui.uiPurchaseComfirmation, "BtComfirm"));
		Assert.True(ui.uiInAppPurchase.gameObject.activeSelf);
		Assert.Equal(1, skills.skillTree.combatSkills.routes[0][0].level);
	}
}
