using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TutorialBasicTests : GameRun
{
	readonly ITestOutputHelper output;
	public TutorialBasicTests(ITestOutputHelper output) { this.output = output; }

	void Log(string s) => output.WriteLine($"step {StepIndex} {TutorialManager.instance.tutorialList[System.Math.Min(StepIndex, TutorialManager.instance.tutorialList.Count - 1)].GetType().Name} pos {player.pos} rot {player.GetRotation().eulerAngles}: {s}");

	static void Drag(float dx)
	{
		Touch(2, 150f, 360f, TouchPhase.Began);
		for (int i = 1; i <= 25; i++)
		{
			Touch(2, 150f + dx * i / 25, 360f, TouchPhase.Moved);
		}
		Touch(2, 150f + dx, 360f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// the left thumb pushes the joystick forward until done() holds, and lets go
	static void Walk(System.Func<bool> done)
	{
		Touch(1, 100f, 100f, TouchPhase.Began);
		for (int i = 0; i < 600 && !done(); i++)
			Touch(1, 100f, 160f, TouchPhase.Moved);
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// a click as NGUI delivers it, then two frames (one for the tutorial's step to see it)
	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Frames(2);
	}

	// a touch held at x,y for the given frames
	static void Press(float x, float y, int frames)
	{
		Touch(0, x, y, TouchPhase.Began);
		for (int i = 0; i < frames; i++)
			Touch(0, x, y, TouchPhase.Stationary);
		Touch(0, x, y, TouchPhase.Ended);
		Input.SetTouches();
	}

	[Fact]
	public void Explore()
	{
		TutorialManager tutorial = StartTutorial(0);
		Log("start");
		Drag(500f); Drag(500f);
		Log("dragged");
		Walk(() => StepIndex > 1);
		Log("moved");
		RunUntil(() => StepIndex > 2, 300);
		Log("shown");
		RunUntil(() => tutorial.inputHandler.isMovable, 60);
		Walk(() => StepIndex > 3);
		Log("at target");
		RunUntil(() => StepIndex > 4, 300);
		Log("shown top");
		Frames(12);
		Press(400f, 240f, 1);
		RunUntil(() => StepIndex > 5, 600);
		Log("auto dug");
		RunUntil(() => StepIndex > 6, 300);
		Log("shown bottom");
		Press(400f, 240f, 200);
		Log("dug");
		Walk(() => StepIndex > 8);
		Log("collected " + world.itemPackage.GetItemCount(5));
		GameSceneController ui = GameSceneController.instance;
		NewUITabCrafting crafting = ui.uiPackage.uiTabCrafting;
		Click(ui.uiPlaying.imgPackage);
		Log("package");
		Click(ui.uiPackage.uiTabHolder.btTabs[2]);
		Log("craft tab");
		Click(crafting.GetCraftEntry(33).imgBt);
		Log("selected planks");
		Click(crafting.imgCrafting);
		Log("crafted planks " + world.itemPackage.GetItemCount(33));
		Click(crafting.GetCraftEntry(252).imgBt);
		Log("selected table");
		Click(crafting.imgCrafting);
		Log("crafted table " + world.itemPackage.GetItemCount(252));
		Click(ui.uiPackage.imgClose);
		Log("closed");
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == 252);
		UICamera.Notify(ui.uiPlaying.itemEntrys[slot].gameObject, "OnPress", true);
		UICamera.Notify(ui.uiPlaying.itemEntrys[slot].gameObject, "OnPress", false);
		Step();
		Log("held");
		Input.SetMouse(new Vector3(400f, 240f, 0f), true);
		Step();
		Input.SetMouse(new Vector3(400f, 240f, 0f), false);
		Frames(2);
		Log("placed");
		RunUntil(() => tutorial.quitMenu.activeSelf, 200);
		Log("end " + tutorial.quitMenu.activeSelf);
		UICamera.Notify(tutorial.quitMenu.GetComponentsInChildren<UIButton>().First(b => b.name == "BtNext").gameObject, "OnClick", null);
		RunUntil(() => World.instance != null && World.instance.isLoaded && GlobalData.worldID == 1, 600);
		output.WriteLine("world " + GlobalData.worldID + " " + World.instance.isTutorial);

	}
}
