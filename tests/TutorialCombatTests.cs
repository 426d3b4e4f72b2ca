using UnityEngine;
using Xunit;

public class TutorialCombatTests : GameRun
{
	static GameSceneController UI => MonoInstance<GameSceneController>.instance;

	// a click as NGUI delivers it, then a frame
	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	// a tap on the middle of the screen, where the player looks
	static void Tap()
	{
		Touch(0, 400f, 240f, TouchPhase.Began);
		Touch(0, 400f, 240f, TouchPhase.Ended);
		Input.SetTouches();
		Step();
	}

	// runs until the step of that index has begun
	static void Reach(int step, int frames = 300)
	{
		RunUntil(() => StepIndex >= step, frames);
		Assert.Equal(step, StepIndex);
	}

	// the joystick pushed forward, once the move step unlocks it, until the step is done (the player turned to its target)
	static void Walk()
	{
		int step = StepIndex;
		RunUntil(() => TutorialManager.instance.inputHandler.isMovable, 90);
		Touch(1, 100f, 100f, TouchPhase.Began);
		for (int i = 0; i < 300 && StepIndex == step; i++)
		{
			Touch(1, 100f, 160f, TouchPhase.Moved);
		}
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// walks to the chest and taps it
	UIChest OpenChest()
	{
		StartTutorial(2);
		Reach(1);
		Walk();
		Reach(3);
		Tap();
		Reach(4);
		Step();
		return UI.uiChest;
	}

	[Fact]
	public void TutorialTwoLootsTheChestCraftsAWoodSwordWithTheTableKillsTheMummyAndGoesOnToTutorialThree()
	{
		UIChest chest = OpenChest();
		TutorialManager tutorial = TutorialManager.instance;
		ItemPackage package = world.itemPackage;
		Assert.True(chest.gameObject.activeSelf);
		for (int step = 4; step < 8; step += 2)
		{
			Click(chest.uiChestPackage.GetItemEntry(step == 4 ? 33 : 258).imgBt);
			Reach(step + 1);
			Click(chest.uiChestPlayerPackage.GetEmptyEntry().imgBt);
			Reach(step + 2);
		}
		Assert.Equal((4, 2), (package.GetItemCount(33), package.GetItemCount(258)));
		Click(chest.imgClose);
		Reach(10);
		Assert.True(UI.uiPlaying.gameObject.activeSelf && !chest.gameObject.activeSelf);

		Walk();
		Reach(12);
		Tap();
		Reach(13);
		NewUITabCrafting crafting = UI.uiPackage.uiTabCrafting;
		Assert.True(crafting.gameObject.activeInHierarchy);
		Step();
		Click(crafting.GetCraftEntry(260).imgBt);
		Reach(14);
		Click(crafting.imgCrafting);
		Reach(15);
		Assert.Equal((1, 2, 1), (package.GetItemCount(260), package.GetItemCount(33), package.GetItemCount(258)));
		Click(UI.uiPackage.imgClose);
		Reach(17);

		Walk();
		Reach(19);
		EntityLiving mummy = tutorial.entityEnemy;
		Assert.Equal(AnimalType.mummy, (AnimalType)mummy.entityID);
		for (int step = 20; step <= 21; step++)
		{
			Frames(31);
			Tap();
			Reach(step);
		}
		// the mummy has stood still while shown; now it comes and hits, and only the hit ends the step
		Assert.True(player.IsFullHealth);
		Reach(22);
		Assert.False(player.IsFullHealth);
		Frames(31);
		Tap();
		Reach(23);

		NewUIPlaying playing = UI.uiPlaying;
		Assert.True(playing.ojShortPackage.activeInHierarchy);
		UICamera.Notify(playing.itemEntrys[2].gameObject, "OnPress", true);
		UICamera.Notify(playing.itemEntrys[2].gameObject, "OnPress", false);
		Reach(24);
		Assert.Equal(260, world.handHolder.currentHoldItemId);
		Tap();
		Reach(25, 120);
		Assert.Equal(0f, mummy.GetHealth());
		RunUntil(() => tutorial.quitMenu.activeSelf, 90);
		Assert.True(tutorial.quitMenu.activeSelf);

		Click(System.Array.Find(tutorial.quitMenu.GetComponentsInChildren<UIButton>(), b => b.gameObject.name == "BtNext"));
		RunUntil(() => World.instance != null && World.instance != world && World.instance.isLoaded, 600);
		Assert.True(World.instance.isLoaded && World.instance.isTutorial);
		Assert.Equal(3, GlobalData.worldID);
	}

	[Fact]
	public void TheChestStepsWaitForThePlayerTheOpenChestForATapOnThePlanksThePlanksPickedInTheChestForTheirMoveToThePackage()
	{
		UIChest chest = OpenChest();
		Frames(60);
		Assert.Equal(4, StepIndex);
		NewUIItemPackageEntry planks = chest.uiChestPackage.GetItemEntry(33);
		Click(planks.imgBt);
		Reach(5);
		Click(planks.imgBt);
		Click(planks.imgBt);
		Frames(60);
		Assert.Equal((5, 0), (StepIndex, world.itemPackage.GetItemCount(33)));
		Click(chest.uiChestPlayerPackage.GetEmptyEntry().imgBt);
		Reach(6);
		Assert.Equal(4, world.itemPackage.GetItemCount(33));
	}
}
