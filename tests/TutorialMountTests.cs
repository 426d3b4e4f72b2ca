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

	// starts tutorial 5 and plays it up to the taming step: the camera turns to the horse, a tap goes on, the joystick
	// walks the player up to it, the camera turns to it again, the orange is chosen in the item bar and a tap feeds it
	void PlayToTaming()
	{
		StartTutorial(5);
		ui = GameSceneController.instance;
		RunUntil(() => StepIndex > 0, 300);
		Assert.True(Horse is EntityHorse && !Horse.isTamed);
		Play(1, TapCorner);
		Play(2, () => Ride(10));
		Assert.InRange(Vector3.Distance(Horse.pos, player.pos), 0f, 3f);
		RunUntil(() => StepIndex > 3, 300);
		GameObject slot = ui.uiPlaying.itemEntrys[Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == Item.orange.id)].gameObject;
		Play(4, () => { UICamera.Notify(slot, "OnPress", true); UICamera.Notify(slot, "OnPress", false); });
		Play(5, Tap);
		Assert.Equal(19, world.itemPackage.GetItemCount(Item.orange.id));
	}

	[Fact]
	public void TheHorseIsFedTamedRiddenAndLeftThenFedForFavourFromThePackageAndTheUnicornSummonedTheEndMenuGoesToTheTitle()
	{
		PlayToTaming();
		// taps feed the horse, a second apart, until it is tamed
		Play(6, () => { Tap(); Frames(30); });
		Assert.True(Horse.isTamed && world.tamedEntityManager.entitiesCanBeTamed[4].isUnlocked);
		Play(7, TapCorner);
		// a tap mounts it; the joystick rides it to the field's edge and back, 30 m; the mount button sets the player down
		Play(8, Tap);
		Assert.Same(Horse, player.ridingEntity);
		Ride(45);
		Play(9, () => Ride(30, 40f));
		Play(10, () => Click(ui.uiPlaying.objBtMount.transform));
		Assert.False(player.isRiding || Horse.isRiding);
		Play(11, TapCorner);

		// the package and its mount tab, which opens on the chosen mount's page, the tamed horse's: the step that asks
		// for it is done at once; the favour bar
		Play(12, () => Click(ui.uiPlaying.imgPackage));
		Step();
		Assert.Equal(13, StepIndex);
		Click(ui.uiPackage.uiTabHolder.btTabs[4]);
		Frames(2);
		Assert.Equal((4, 15), (MountTab.selectedPage, StepIndex));
		Play(15, TapCorner);
		Play(16, TapCorner);
		// the feed slot, then an orange: the horse digests it
		Play(17, () => Click(MountTab.imgFeedItem));
		int oranges = world.itemPackage.GetItemCount(Item.orange.id);
		Play(18, () => Click(MountTab.GetFeedEntry(Item.orange.id).imgBt));
		Assert.Equal((Item.orange.id, oranges - 1), (world.tamedEntityManager.entitiesCanBeTamed[4].feedController.currentFeedItem, world.itemPackage.GetItemCount(Item.orange.id)));
		Play(19, TapCorner);
		// the unicorn's page; the horse chosen again does not do, the unicorn chosen does
		Play(20, () => Click(MountTab.pageFlag[7]));
		Click(MountTab.pageFlag[4]);
		Click(MountTab.imgSummonBack);
		Frames(5);
		Assert.Equal((4, 21), (world.tamedEntityManager.selectedEntity, StepIndex));
		Click(MountTab.pageFlag[7]);
		Play(21, () => Click(MountTab.imgSummonBack));
		Assert.Equal(7, world.tamedEntityManager.selectedEntity);
		// the package closes, the mount button summons the unicorn and the camera turns to it
		Play(22, () => Click(ui.uiPackage.imgClose));
		Play(23, () => Click(ui.uiPlaying.objBtMount.transform));
		EntityLiving unicorn = TutorialManager.instance.entitySummoned;
		Assert.True(unicorn is EntityUnicorn && unicorn.isTamed && unicorn.gameObject.activeSelf);
		RunUntil(() => StepIndex > 24, 300);
		Play(25, TapCorner);

		// the end menu; next goes back to the title
		RunUntil(() => TutorialManager.instance.quitMenu.activeSelf, 300);
		Assert.True(TutorialManager.instance.quitMenu.activeSelf);
		UICamera.Notify(TutorialManager.instance.quitMenu.GetComponentsInChildren<Transform>(true).First(child => child.name == "BtNext").gameObject, "OnClick", null);
		Host.Run(-1);
		Assert.Equal("main", Application.loadedLevelName);
	}

	[Fact]
	public void TheTamingStepWaitsWhileTheHorseIsFedBelowItsTamingFavour()
	{
		PlayToTaming();
		// three more oranges a second apart: favour 4 of the 5 that taming needs
		for (int i = 0; i < 3; i++)
		{
			Frames(31);
			Tap();
		}
		Frames(5);
		Assert.Equal(16, world.itemPackage.GetItemCount(Item.orange.id));
		Assert.False(Horse.isTamed);
		Assert.Equal(6, StepIndex);
	}
}
