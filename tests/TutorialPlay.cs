using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorials played as the player plays them: drags, the joystick, touches where things show on the screen, clicks
public abstract class TutorialPlay : GameRun
{
	/// <summary>
	/// Distinct finger ids keep the three gestures apart: 0 for presses, 1 for the joystick, 2 for
	/// drags.
	/// </summary>
	protected static readonly Vector2 middle = new Vector2(400f, 240f);

	protected static GameSceneController ui => GameSceneController.instance;

	// a finger drawn from x,y by dx,dy across the screen in moves steps (each turns the view by a few degrees at most)
	protected static void Drag(float x, float y, float dx, float dy, int moves = 25)
	{
		// i runs from 0 to moves, so there are moves+1 touches: Began at (x,y) and the last Moved
		// at (x+dx,y+dy). With 25 moves and dx -150, each move is -6 px.
		for (int i = 0; i <= moves; i++)
		{
			Touch(2, x + dx * i / moves, y + dy * i / moves, i == 0 ? TouchPhase.Began : TouchPhase.Moved);
		}
		// Ended repeats the last point, so the release does not move the finger.
		Touch(2, x + dx, y + dy, TouchPhase.Ended);
		Input.SetTouches();
	}

	// once the tutorial lets the player move, the left thumb pushes the joystick forward (back if dy < 0) until done()
	// holds or for frames, and lets go
	protected static void Walk(Func<bool> done, int frames = 600, float dy = 60f)
	{
		// No assert follows: if the player is not movable within 90 frames, the walk is tried
		// anyway.
		RunUntil(() => TutorialManager.instance.inputHandler.isMovable, 90);
		Touch(1, 100f, 100f, TouchPhase.Began);
		for (int i = 0; i < frames && !done(); i++)
		{
			Touch(1, 100f, 100f + dy, TouchPhase.Moved);
		}
		Touch(1, 100f, 100f + dy, TouchPhase.Ended);
		Input.SetTouches();
	}

	// a touch at a point of the screen held until done() holds or for frames (without done, a tap)
	protected static void Press(Vector2 at, Func<bool> done = null, int frames = 200)
	{
		Touch(0, at.x, at.y, TouchPhase.Began);
		// With done null the loop never runs, so the press is Began then Ended: a tap.
		for (int i = 0; done != null && i < frames && !done(); i++)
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

	// a press on the hot-bar slot that holds the item, a frame after the bar shows (its slots hear presses from their Start)
	protected void Hold(int id)
	{
		Step();
		// First throws when none of the six slots holds id, which fails the test; ?. skips empty
		// slots.
		GameObject slot = ui.uiPlaying.itemEntrys[Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == id)].gameObject;
		UICamera.Notify(slot, "OnPress", true);
		UICamera.Notify(slot, "OnPress", false);
		Frames(2);
	}

	// runs until the step after this one has begun (the view turning to a target, a timed step)
	protected static void Next(int step, int frames = 600)
	{
		for (int i = 0; i < frames && StepIndex <= step; i++)
		{
			Step();
		}
		// The index must be exactly step+1, so a timeout or a skip past the next step fails here.
		Assert.Equal(step + 1, StepIndex);
	}

	// the end menu shows after the last step; a click on one of its buttons
	protected static void EndMenu(string button)
	{
		GameObject menu = TutorialManager.instance.quitMenu;
		RunUntil(() => menu.activeSelf, 600);
		Assert.True(menu.activeSelf);
		Click(menu.GetComponentsInChildren<UIButton>().First(b => b.name == button));
	}

	// the end menu's next button goes through the interlude to the next tutorial
	protected void EndAndNext(int n)
	{
		EndMenu("BtNext");
		Assert.Equal((n + 1, "interlude"), (GlobalData.worldID, Application.loadedLevelName));
		// World.instance != world waits for the next tutorial's world, not the one just left.
		RunUntil(() => World.instance != null && World.instance != world && World.instance.isLoaded, 1000);
		Assert.Equal(("game", true, true), (Application.loadedLevelName, World.instance.isLoaded, World.instance.isTutorial));
	}
}
