using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TutorialBuildTests : GameRun
{
	readonly ITestOutputHelper output;
	public TutorialBuildTests(ITestOutputHelper output) { this.output = output; }

	void Log(string s) => output.WriteLine($"step {StepIndex} {TutorialManager.instance.tutorialList[System.Math.Min(StepIndex, TutorialManager.instance.tutorialList.Count - 1)].GetType().Name} pos {player.pos} rot {player.GetRotation().eulerAngles}: {s}");

	static void Walk(System.Func<bool> done)
	{
		Touch(1, 100f, 100f, TouchPhase.Began);
		for (int i = 0; i < 600 && !done(); i++)
			Touch(1, 100f, 160f, TouchPhase.Moved);
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
	}

	static void Press(Vector2 at, System.Func<bool> done)
	{
		Touch(0, at.x, at.y, TouchPhase.Began);
		for (int i = 0; i < 200 && !done(); i++)
			Touch(0, at.x, at.y, TouchPhase.Stationary);
		Touch(0, at.x, at.y, TouchPhase.Ended);
		Input.SetTouches();
		Step();
	}

	static Vector2 OnScreen(float x, float y, float z) => Camera.main.WorldToScreenPoint(new Vector3(x, y, z));

	[Fact]
	public void Explore()
	{
		TutorialManager tutorial = StartTutorial(1);
		Log("start");
		Frames(30);
		Press(new Vector2(400f, 240f), () => StepIndex > 0);
		Log("pickaxe shown");
		for (int y = 33; y <= 36; y++)
			for (int x = 68; x <= 69; x++)
			{
				int yy = y, xx = x;
				Vector2 at = OnScreen(x + 0.5f, y + 0.5f, 72f);
				Press(at, () => world.map.GetBlockType(xx, yy, 72) == BlockType.Air);
				Log($"dug {x},{y} at {at}: {world.map.GetBlockType(x, y, 72)}");
			}
		Walk(() => StepIndex > 1);
		Log("collected " + world.itemPackage.GetItemCount(4));
		RunUntil(() => StepIndex > 2, 300);
		RunUntil(() => tutorial.inputHandler.isMovable, 60);
		Log("shown");
		Walk(() => StepIndex > 3);
		Log("at target");
		RunUntil(() => StepIndex > 4, 300);
		Log("shown hole");
		Frames(30);
		Press(new Vector2(400f, 240f), () => StepIndex > 5);
		Log("holes shown");
		GameSceneController ui = GameSceneController.instance;
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == 4);
		UICamera.Notify(ui.uiPlaying.itemEntrys[slot].gameObject, "OnPress", true);
		UICamera.Notify(ui.uiPlaying.itemEntrys[slot].gameObject, "OnPress", false);
		Frames(2);
		Log("held stone");
		foreach (Vector3 face in new[] { new Vector3(64.5f, 33f, 48.5f), new Vector3(64.5f, 33f, 47.5f), new Vector3(64.5f, 34f, 48.5f), new Vector3(64.5f, 36f, 48.5f) })
		{
			Vector2 at = OnScreen(face.x, face.y, face.z);
			Touch(0, at.x, at.y, TouchPhase.Began);
			Touch(0, at.x, at.y, TouchPhase.Ended);
			Input.SetTouches();
			Frames(2);
			Log($"tapped {face} at {at}: {world.map.GetBlockType(64, 33, 48)} {world.map.GetBlockType(64, 33, 47)} {world.map.GetBlockType(64, 34, 48)} {world.map.GetBlockType(64, 35, 48)}");
		}
		RunUntil(() => tutorial.quitMenu.activeSelf, 200);
		Log("end " + tutorial.quitMenu.activeSelf);
	}
}
