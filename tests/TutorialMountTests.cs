using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialMountTests : GameRun
{
	GameSceneController ui;
	NewUITabMount MountTab => ui.uiPackage.uiTabMount;
	EntityLiving Horse => TutorialManager.instance.entityToBeTamed;

	// a tap on the middle of the screen (where the horse stands), or on its corner (a message goes on)
	static void Tap() => Tap(400f, 240f);

	static void TapCorner() => Tap(700f, 420f);

	static void Tap(float x, float y)
	{
		Touch(0, x, y, TouchPhase.Began);
		Touch(0, x, y, TouchPhase.Ended);
		Input.SetTouches();
	}

	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		Step();
	}

	// the player does what step asks (again and again, at most 40 times, as a message waits a second for its tap),
	// and the next step begins
	static void Play(int step, Action act)
	{
		Assert.Equal(step, StepIndex);
		for (int i = 0; i < 40 && StepIndex == step; i++)
		{
			act();
			Frames(5);
		}
		Assert.Equal(step + 1, StepIndex);
	}

	// the left thumb holds the joystick fully forward (to y 160) or back (to y 40) for frames, and lets go
	static void Ride(int frames, float y = 160f)
	{
		Touch(1, 100f, 100f, TouchPhase.Began);
		Touch(1, 100f, y, TouchPhase.Moved);
		Frames(frames);
		Touch(1, 100f, y, TouchPhase.Ended);
		Input.SetTouches();
	}

	void StartMountTutorial()
	{
		StartTutorial(5);
		ui = GameSceneController.instance;
	}

	[Fact]
	public void TheHorseIsFedTamedRiddenAndLeftThenFedForFavourFromThePackageAndTheUnicornSummonedTheEndMenuGoesToTheTitle()
	{
		StartMountTutorial();
		// the camera turns to the horse; a tap goes on
		RunUntil(() => StepIndex > 0, 300);
		Assert.True(Horse is EntityHorse && !Horse.isTamed);
		Play(1, TapCorner);
		// the joystick walks the player up to the horse
		Play(2, () => Ride(10));
		Assert.InRange(Vector3.Distance(Horse.pos, player.pos), 0f, 3f);
		RunUntil(() => StepIndex > 3, 300);
		// the orange in the item bar, then taps feed the horse until it is tamed
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == Item.orange.id);
		Play(4, () => { UICamera.Notify(ui.uiPlaying.itemEntrys[slot].gameObject, "OnPress", true); UICamera.Notify(ui.uiPlaying.itemEntrys[slot].gameObject, "OnPress", false); });
		Play(5, Tap);
		Assert.Equal(19, world.itemPackage.GetItemCount(Item.orange.id));
		Play(6, () => { Tap(); Frames(30); });
		Assert.True(Horse.isTamed && world.tamedEntityManager.entitiesCanBeTamed[4].isUnlocked);
		Play(7, TapCorner);
		// a tap mounts it, the joystick rides it 30 m and the mount button sets the player down
		Play(8, Tap);
		Assert.Same(Horse, player.ridingEntity);
		Vector3 from = player.pos;
		Ride(45, 160f);
		Play(9, () => Ride(30, 40f));
		Play(10, () => Click(ui.uiPlaying.objBtMount.transform));
		Assert.False(player.isRiding || Horse.isRiding);
		Play(11, TapCorner);

		// the package, its mount tab, the horse's page, the favour bar
		Play(12, () => Click(ui.uiPlaying.imgPackage));
		Step();
		Assert.Equal(13, StepIndex);
		Click(ui.uiPackage.uiTabHolder.btTabs[4]);
		// the tab opens on the chosen mount's page, the tamed horse's: the step that asks for it is done at once
		Frames(2);
		Assert.Equal((4, 15), (MountTab.selectedPage, StepIndex));
		Play(15, TapCorner);
		Play(16, TapCorner);
		// the feed slot, an orange: the horse digests it
		Play(17, () => Click(MountTab.imgFeedItem));
		int oranges = world.itemPackage.GetItemCount(Item.orange.id);
		Play(18, () => Click(MountTab.GetFeedEntry(Item.orange.id).imgBt));
		Assert.Equal((284, oranges - 1), (world.tamedEntityManager.entitiesCanBeTamed[4].feedController.currentFeedItem, world.itemPackage.GetItemCount(Item.orange.id)));
		Play(19, TapCorner);
		// the unicorn's page, chosen to summon; the package closes and the mount button summons it
		Play(20, () => Click(MountTab.pageFlag[7]));
		Play(21, () => Click(MountTab.imgSummonBack));
		Assert.Equal(7, world.tamedEntityManager.selectedEntity);
		Play(22, () => Click(ui.uiPackage.imgClose));
		Play(23, () => Click(ui.uiPlaying.objBtMount.transform));
		Assert.True(TutorialManager.instance.entitySummoned is EntityUnicorn && TutorialManager.instance.entitySummoned.isTamed);
		RunUntil(() => StepIndex > 24, 300);
		Play(25, TapCorner);

		// the end menu; next goes back to the title
		RunUntil(() => TutorialManager.instance.quitMenu.activeSelf, 300);
		Assert.True(TutorialManager.instance.quitMenu.activeSelf);
		UICamera.Notify(TutorialManager.instance.quitMenu.GetComponentsInChildren<Transform>(true).First(child => child.name == "BtNext").gameObject, "OnClick", null);
		Host.Run(-1);
		Assert.Equal("main", Application.loadedLevelName);
	}
}
