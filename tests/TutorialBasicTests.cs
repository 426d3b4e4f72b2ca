using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorials played as the player plays them: drags, the joystick, touches where things show on the screen, clicks
public abstract class TutorialPlay : GameRun
{
	protected static readonly Vector2 middle = new Vector2(400f, 240f);

	protected static GameSceneController ui => GameSceneController.instance;

	// a drag of dx pixels across the screen's right half
	protected static void Drag(float dx)
	{
		for (int i = 0; i <= 25; i++)
		{
			Touch(2, 300f + dx * i / 25, 360f, i == 0 ? TouchPhase.Began : TouchPhase.Moved);
		}
		Touch(2, 300f + dx, 360f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// the left thumb pushes the joystick forward until done() holds, and lets go
	protected static void Walk(Func<bool> done)
	{
		Touch(1, 100f, 100f, TouchPhase.Began);
		for (int i = 0; i < 600 && !done(); i++)
		{
			Touch(1, 100f, 160f, TouchPhase.Moved);
		}
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// a touch held at a point of the screen until done() holds (a tap if it holds at once)
	protected static void Press(Vector2 at, Func<bool> done)
	{
		Touch(0, at.x, at.y, TouchPhase.Began);
		for (int i = 0; i < 200 && !done(); i++)
		{
			Touch(0, at.x, at.y, TouchPhase.Stationary);
		}
		Touch(0, at.x, at.y, TouchPhase.Ended);
		Input.SetTouches();
		Frames(2);
	}

	// where a point of the world shows on the screen
	protected static Vector2 OnScreen(float x, float y, float z) => Camera.main.WorldToScreenPoint(new Vector3(x, y, z));

	protected static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Frames(2);
	}

	// a press on the hot-bar slot that holds the item
	protected void Hold(int id)
	{
		GameObject slot = ui.uiPlaying.itemEntrys[Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == id)].gameObject;
		UICamera.Notify(slot, "OnPress", true);
		UICamera.Notify(slot, "OnPress", false);
		Frames(2);
	}

	// runs until the step after this one has begun (the view turning to a target, a timed step)
	protected static void Next(int step, int frames = 300)
	{
		for (int i = 0; i < frames && StepIndex <= step; i++)
		{
			Step();
		}
		Assert.Equal(step + 1, StepIndex);
	}

	// the end menu shows after the last step; its next button goes through the interlude to the next tutorial
	protected void EndAndNext(TutorialManager tutorial, int n)
	{
		RunUntil(() => tutorial.quitMenu.activeSelf, 200);
		Assert.True(tutorial.quitMenu.activeSelf);
		Click(tutorial.quitMenu.GetComponentsInChildren<UIButton>().First(b => b.name == "BtNext"));
		RunUntil(() => World.instance != null && World.instance.isLoaded, 600);
		Assert.True(World.instance.isTutorial);
		Assert.Equal(n + 1, GlobalData.worldID);
	}
}

public class TutorialBasicTests : TutorialPlay
{
	int Count(int id) => world.itemPackage.GetItemCount(id);

	[Fact]
	public void TheBasicTutorialTurnsWalksChopsTheTreeCraftsAndPlacesATableThenItsNextButtonStartsTheBuildTutorial()
	{
		TutorialManager tutorial = StartTutorial(0);
		Drag(500f);
		Assert.Equal(0, StepIndex); // 75 degrees, not yet the 120 asked
		Drag(500f);
		Assert.Equal(1, StepIndex);
		Walk(() => StepIndex > 1); // 4 m
		Next(2); // the view turns to the spot beside the tree; the joystick comes back after a second
		RunUntil(() => tutorial.inputHandler.isMovable, 60);
		Walk(() => StepIndex > 3);
		Assert.True(Vector3.Distance(player.pos, new Vector3(70.5f, 34.5f, 62.5f)) < 2.5f);
		Next(4);
		Frames(10);
		Press(middle, () => true); // a tap, and the tutorial holds the touch on the tree's top itself
		Next(5, 600);
		Assert.Equal(BlockType.Air, world.map.GetBlockType(68, 34, 62));
		Next(6);
		Press(middle, () => StepIndex > 7); // the player holds the touch on the trunk
		Assert.Equal(BlockType.Air, world.map.GetBlockType(68, 33, 62));
		Frames(30);
		Assert.Equal((8, 0), (StepIndex, Count(5))); // the wood still lies on the ground
		Walk(() => StepIndex > 8);
		Assert.Equal(2, Count(5));

		NewUITabCrafting crafting = ui.uiPackage.uiTabCrafting;
		Click(ui.uiPlaying.imgPackage);
		Click(ui.uiPackage.uiTabHolder.btTabs[2]);
		Assert.Equal(11, StepIndex);
		Click(crafting.GetCraftEntry(252).imgBt);
		Assert.Equal(11, StepIndex); // the table, not the planks asked
		Click(crafting.GetCraftEntry(33).imgBt);
		Click(crafting.imgCrafting);
		Assert.Equal((13, 4), (StepIndex, Count(33)));
		Click(crafting.GetCraftEntry(252).imgBt);
		Click(crafting.imgCrafting);
		Assert.Equal((15, 1), (StepIndex, Count(252)));
		Click(ui.uiPackage.imgClose);
		Hold(252);
		Assert.Equal(17, StepIndex);
		Press(middle, () => true);
		Assert.Equal(18, StepIndex);
		Assert.Equal(0, Count(252));
		Assert.Contains(BlockType.CraftingTable, from x in Enumerable.Range(62, 12) from z in Enumerable.Range(56, 12) select world.map.GetBlockType(x, 33, z));
		EndAndNext(tutorial, 0);
	}
}
