/*
 * Plays tutorial 2 through the TutorialPlay helpers, passing each step index to Next as the
 * tutorial goes on. OpenChest starts the tutorial, walks to the chest and taps it, and returns the
 * chest panel. The first test loots planks and item 258, crafts item 260, fights the mummy and
 * quits through the end menu. The second checks which chest clicks move the tutorial on.
 */
using Xunit;

public class TutorialCombatTests : TutorialPlay
{
	// walks to the chest and taps it
	UIChest OpenChest()
	{
		StartTutorial(2);
		Next(0);
		Walk(() => StepIndex > 1);
		Next(2);
		Press(middle);
		Next(3);
		Step();
		return ui.uiChest;
	}

	[Fact]
	public void TutorialTwoLootsTheChestCraftsAWoodSwordWithTheTableKillsTheMummyAndItsEndMenuQuitsToTheTitle()
	{
		UIChest chest = OpenChest();
		TutorialManager tutorial = TutorialManager.instance;
		ItemPackage package = world.itemPackage;
		Assert.True(chest.gameObject.activeSelf);
		// Runs for steps 4 and 6: it picks planks (33), then item 258, in the chest, then an empty
		// slot of the player's package.
		for (int step = 4; step < 8; step += 2)
		{
			Click(chest.uiChestPackage.GetItemEntry(step == 4 ? 33 : 258).imgBt);
			Next(step);
			Click(chest.uiChestPlayerPackage.GetEmptyEntry().imgBt);
			Next(step + 1);
		}
		// All 4 planks and both items 258 are moved.
		Assert.Equal((4, 2), (package.GetItemCount(33), package.GetItemCount(258)));
		Click(chest.imgClose);
		Next(9);
		Assert.True(ui.uiPlaying.gameObject.activeSelf && !chest.gameObject.activeSelf);

		Walk(() => StepIndex > 10);
		Next(11);
		Press(middle);
		Next(12);
		NewUITabCrafting crafting = ui.uiPackage.uiTabCrafting;
		Assert.True(crafting.gameObject.activeInHierarchy);
		Step();
		Click(crafting.GetCraftEntry(260).imgBt);
		Next(13);
		Click(crafting.imgCrafting);
		Next(14);
		// Crafting one item 260 takes 2 planks and one item 258: 4 becomes 2, and 2 becomes 1.
		Assert.Equal((1, 2, 1), (package.GetItemCount(260), package.GetItemCount(33), package.GetItemCount(258)));
		Click(ui.uiPackage.imgClose);
		Next(16);

		Walk(() => StepIndex > 17);
		Next(18);
		EntityLiving mummy = tutorial.entityEnemy;
		Assert.Equal(AnimalType.mummy, (AnimalType)mummy.entityID);
		// For steps 20 and 21: 31 frames, then a tap in the middle.
		for (int step = 20; step <= 21; step++)
		{
			Frames(31);
			Press(middle);
			Next(step - 1);
		}
		// the mummy has stood still while shown; now it comes and hits, and only the hit ends the step
		Assert.True(player.IsFullHealth);
		Next(21);
		// The mummy's hit is what ended step 21.
		Assert.False(player.IsFullHealth);
		Frames(31);
		Press(middle);
		Next(22);

		Assert.True(ui.uiPlaying.ojShortPackage.activeInHierarchy);
		Hold(260);
		Next(23);
		Assert.Equal(260, world.handHolder.currentHoldItemId);
		Press(middle);
		// Step 24 is given 120 as a second argument, with the mummy's health checked at 0 after
		// it.
		Next(24, 120);
		Assert.Equal(0f, mummy.GetHealth());
		// the end menu's quit button goes back through the interlude to the title, where the run ends
		EndMenu("BtQuit");
		Host.Run(300);
		// After the quit, the host runs until the loaded level is the title scene, named main.
		Assert.Equal("main", UnityEngine.Application.loadedLevelName);
	}

	[Fact]
	public void TheChestStepsWaitForThePlayerTheOpenChestForATapOnThePlanksThePlanksPickedInTheChestForTheirMoveToThePackage()
	{
		UIChest chest = OpenChest();
		Frames(60);
		Assert.Equal(4, StepIndex);
		NewUIItemPackageEntry planks = chest.uiChestPackage.GetItemEntry(33);
		Click(planks.imgBt);
		Next(4);
		// Picking the planks again does not move them: the package still has none.
		Click(planks.imgBt);
		Click(planks.imgBt);
		Frames(60);
		Assert.Equal((5, 0), (StepIndex, world.itemPackage.GetItemCount(33)));
		Click(chest.uiChestPlayerPackage.GetEmptyEntry().imgBt);
		Next(5);
		// Only the click on an empty slot moves all 4 planks.
		Assert.Equal(4, world.itemPackage.GetItemCount(33));
	}
}
