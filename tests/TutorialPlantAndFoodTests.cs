using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialPlantAndFoodTests : GameRun
{
	// a touch on the middle of the screen, held for the given frames (0: a tap)
	static void Press(int frames)
	{
		Touch(0, 400f, 240f, TouchPhase.Began);
		for (int i = 0; i < frames; i++)
		{
			Touch(0, 400f, 240f, TouchPhase.Stationary);
		}
		Touch(0, 400f, 240f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// a tap on the screen where the point of the world shows
	static void Tap(Vector3 point)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(point);
		Touch(0, screen.x, screen.y, TouchPhase.Began);
		Touch(0, screen.x, screen.y, TouchPhase.Ended);
		Input.SetTouches();
	}

	// the left thumb holds the joystick forward until done() or 100 frames
	static void Walk(Func<bool> done)
	{
		Touch(1, 100f, 100f, TouchPhase.Began);
		Touch(1, 100f, 160f, TouchPhase.Moved);
		for (int i = 0; i < 100 && !done(); i++)
		{
			Touch(1, 100f, 160f, TouchPhase.Stationary);
		}
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
	}

	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	// presses the hot-bar slot that holds the item
	void Select(int id)
	{
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == id);
		UICamera.Notify(GameSceneController.instance.uiPlaying.itemEntrys[slot].gameObject, "OnPress", true);
		UICamera.Notify(GameSceneController.instance.uiPlaying.itemEntrys[slot].gameObject, "OnPress", false);
	}

	// runs frames until the tutorial reaches the step (or passes it), and returns the step it is at
	static int Reach(int step)
	{
		RunUntil(() => StepIndex >= step, 300);
		return StepIndex;
	}

	[Fact]
	public void TutorialThreeCutsGrassForSeedsPloughsSowsRipensTheWheatOverNightBakesBreadAndEatsItThenGoesOnToTutorialFour()
	{
		TutorialManager tutorial = StartTutorial(3);
		ItemPackage package = world.itemPackage;
		Assert.Equal(1, Reach(1));
		Press(60);
		Assert.Equal(BlockType.Air, world.map.GetBlockType(69, 33, 73));
		// a drag down the screen turns the view to the ground, then the player walks over the seed
		for (int i = 0; i < 2; i++)
		{
			Touch(0, 400f, 460f, TouchPhase.Began);
			Touch(0, 400f, 20f, TouchPhase.Moved);
			Touch(0, 400f, 20f, TouchPhase.Ended);
		}
		Walk(() => StepIndex > 2);
		Assert.Equal((4, 6), (Reach(4), package.GetItemCount(12)));
		Select(263);
		Assert.Equal(5, Reach(5));
		// the hoe ploughs the ground where the grass grew, and the seeds are sown there
		Tap(new Vector3(69.5f, 33f, 73.5f));
		Assert.Equal(BlockType.FarmLand, world.map.GetBlockType(69, 32, 73));
		Assert.Equal(7, Reach(7));
		Select(12);
		Assert.Equal(8, Reach(8));
		Tap(new Vector3(69.5f, 33f, 73.5f));
		Vector3i wheat = tutorial.WheatPos;
		Assert.Equal((69, 33, 73, BlockType.Wheat), (wheat.x, wheat.y, wheat.z, world.map.GetBlockType(69, 33, 73)));
		Assert.Equal((9, 5), (Reach(9), package.GetItemCount(12)));

		// the night: a tap darkens the screen, and the wheat is ripe when the black mask has faded
		Frames(30);
		Press(0);
		Assert.True(GameSceneController.instance.blackMask.enabled);
		Assert.Equal(0, world.map.GetBlockMetaData(wheat.x, wheat.y, wheat.z));
		Assert.Equal(11, Reach(11));
		Assert.Equal(BlockWheat.MAX_META_DATA, world.map.GetBlockMetaData(wheat.x, wheat.y, wheat.z));
		Press(60);
		Walk(() => StepIndex > 12);
		Assert.Equal((14, 4), (Reach(14), package.GetItemCount(Item.ripeWheat.id)));
		Select(241);
		Assert.Equal(15, Reach(15));
		Tap(new Vector3(69.5f, 33f, 75.5f));
		Assert.Equal((69, 33, 75, BlockType.Oven), (tutorial.OvenPos.x, tutorial.OvenPos.y, tutorial.OvenPos.z, world.map.GetBlockType(69, 33, 75)));

		NewUIConverter panel = GameSceneController.instance.uiConverter;
		Assert.Equal(17, Reach(17));
		Press(0);
		Assert.True(panel.gameObject.activeSelf);
		Step();
		Click(panel.GetCraftEntry(Item.bread.id).imgBt);
		Assert.Equal(19, Reach(19));
		Click(panel.imgBtAdd);
		Assert.Equal((20, 0), (Reach(20), package.GetItemCount(Item.ripeWheat.id)));
		Click(panel.imgFuelButton);
		Assert.Equal(21, Reach(21));
		Click(panel.GetFuelEntry(33).imgBt);
		// the wait holds until the oven has baked the bread
		Assert.Equal((22, 1, 0), (StepIndex, package.GetItemCount(33), panel.itemConverter.GetCurrentCompounds()[0].finished));
		Assert.Equal(23, Reach(23));
		Assert.Equal(1, panel.itemConverter.GetCurrentCompounds()[0].finished);
		Click(panel.uiQueueEntrys[0].imgBt);
		Assert.Equal((24, 1), (Reach(24), package.GetItemCount(Item.bread.id)));
		Click(panel.imgClose);
		Assert.Equal((25, 8), (Reach(25), player.hungerController.GetFoodLevel()));
		Frames(30);
		Press(0);
		Assert.Equal(26, Reach(26));
		Select(Item.bread.id);
		Assert.Equal(27, Reach(27));
		Press(40);
		Assert.True(tutorial.IsEated);
		Assert.Equal((0, 13), (package.GetItemCount(Item.bread.id), player.hungerController.GetFoodLevel()));

		RunUntil(() => tutorial.quitMenu.activeSelf, 200);
		Assert.True(tutorial.quitMenu.activeSelf);
		Click(tutorial.quitMenu.GetComponentsInChildren<UIButton>().First(b => b.gameObject.name == "BtNext"));
		Assert.Equal((4, "interlude"), (GlobalData.worldID, Application.loadedLevelName));
		RunUntil(() => World.instance != null && World.instance.isLoaded, 1000);
		Assert.Equal(("game", true), (Application.loadedLevelName, World.instance.isTutorial));
	}

	[Fact]
	public void WhileTheGrassIsCutThePlayerStandsStillAndTheSeedStepWaitsUntilHeWalksOverTheSixthSeed()
	{
		StartTutorial(3);
		Assert.Equal(1, Reach(1));
		Vector3 at = player.pos;
		Walk(() => false);
		Assert.Equal(at, player.pos);
		Press(60);
		Frames(90);
		Assert.Equal((2, 5), (StepIndex, world.itemPackage.GetItemCount(12)));
		Walk(() => StepIndex > 2);
		Assert.Equal(6, world.itemPackage.GetItemCount(12));
		Assert.NotEqual(at, player.pos);
	}
}
