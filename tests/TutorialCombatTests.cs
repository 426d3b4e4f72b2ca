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

	// the joystick pushed forward (once the move step lets it) until the player has reached the step's target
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

	[Fact]
	public void TutorialTwoLootsTheChestCraftsAWoodSwordAndKillsTheMummy()
	{
		TutorialManager tutorial = StartTutorial(2);
		Reach(1);
		Walk();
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
		Reach(10);
		Walk();
		Reach(12);
		Tap();
		Reach(13);
		NewUITabCrafting crafting = ui.uiPackage.uiTabCrafting;
		Step();
		Click(crafting.GetCraftEntry(260).imgBt);
		Reach(14);
		Click(crafting.imgCrafting);
		Reach(15);
		Assert.Equal(1, world.itemPackage.GetItemCount(260));
		Click(ui.uiPackage.imgClose);
		Reach(17);
		Walk();
		Reach(19);
		Assert.NotNull(tutorial.entityEnemy);
		Frames(31);
		Tap();
		Reach(20);
		Frames(31);
		Tap();
		Reach(21);
		Reach(22, 600);
		Assert.False(player.IsFullHealth);
		Frames(31);
		Tap();
		Reach(23);
		NewUIPlaying playing = ui.uiPlaying;
		int slot = System.Array.FindIndex(playing.itemEntrys, e => e.imgBt.spriteName == "icon260");
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", true);
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", false);
		System.Console.WriteLine("act " + playing.itemEntrys[slot].gameObject.activeInHierarchy + " " + (playing.itemEntrys[slot].GetComponent<UIEventListener>().onPress != null) + " " + (playing.itemEntrys[slot].GetComponent<UIPlayingItemButtonEvent>().uiPlaying != null));
		System.Console.WriteLine("slot " + slot + " " + world.handHolder.currentHoldItemId + " " + playing.currentSelect+ " " + string.Join(",", System.Linq.Enumerable.Select(playing.itemEntrys, e => e.imgBt.spriteName)));
		Reach(24);
		EntityLiving enemy = tutorial.entityEnemy;
		for (int i = 0; i < 5 && enemy.GetHealth() > 0; i++)
		{
			Tap();
			Frames(15);
			System.Console.WriteLine("hp " + enemy.GetHealth() + " " + enemy.pos + " " + player.pos);
		}
		Reach(25, 200);
		System.Console.WriteLine("pk " + world.itemPackage.GetItemPackageEntry(1).id + " " + world.itemPackage.GetItemPackageEntry(1).count);
		RunUntil(() => tutorial.quitMenu.activeSelf, 90);
		Assert.True(tutorial.quitMenu.activeSelf);
		Click(System.Array.Find(tutorial.quitMenu.GetComponentsInChildren<UIButton>(), b => b.gameObject.name == "BtNext"));
		RunUntil(() => World.instance != null && World.instance.isLoaded && GlobalData.worldID == 3, 600);
		Assert.Equal(3, GlobalData.worldID);
	}
}
