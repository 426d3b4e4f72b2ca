using UnityEngine;
using Xunit;

public class TutorialCombatTests : GameRun
{
	GameSceneController ui => MonoInstance<GameSceneController>.instance;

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

	// runs until step index `step` has begun
	static void Reach(int step, int frames = 300)
	{
		RunUntil(() => StepIndex >= step, frames);
		System.Console.WriteLine("step " + StepIndex + " " + TutorialManager.instance.tutorialList[System.Math.Min(StepIndex, TutorialManager.instance.tutorialList.Count - 1)].GetType().Name);
		Assert.Equal(step, StepIndex);
	}

	// the joystick pushed forward until the player is near to (x, z)
	void Walk(float x, float z)
	{
		Touch(1, 100f, 100f, TouchPhase.Began);
		for (int i = 0; i < 300 && (new Vector2(player.pos.x - x, player.pos.z - z)).magnitude > 1f; i++)
		{
			Touch(1, 100f, 160f, TouchPhase.Moved);
		}
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
	}

	[Fact]
	public void TutorialTwoLootsTheChestCraftsAWoodSwordAndKillsTheMummy()
	{
		TutorialManager tutorial = StartTutorial(2);
		Reach(1);
		RunUntil(() => tutorial.inputHandler.isMovable, 90);
		Walk(75.5f, 65.5f);
		Reach(3);
		Tap();
		Reach(4);
		Assert.True(ui.uiChest.gameObject.activeSelf);
		UIChestPackage chest = ui.uiChest.uiChestPackage, bag = ui.uiChest.uiChestPlayerPackage;
		foreach (int id in new[] { 33, 258 })
		{
			Step();
			Click(chest.GetItemEntry(id).imgBt);
			System.Console.WriteLine("sel " + chest.currentSelect + " " + System.Array.IndexOf(chest.itemEntrys, chest.GetItemEntry(id)) + " " + chest.itemEntrys.Length);
			Reach(id == 33 ? 5 : 7);
			Click(bag.GetEmptyEntry().imgBt);
			Reach(id == 33 ? 6 : 8);
		}
		Assert.Equal((4, 2), (world.itemPackage.GetItemCount(33), world.itemPackage.GetItemCount(258)));
		Click(ui.uiChest.imgClose);
		Reach(9);
	}
}
