using System;
using UnityEngine;
using Xunit;

public class TutorialMountTests : TutorialPlay
{
	NewUITabMount MountTab => ui.uiPackage.uiTabMount;
	EntityLiving Horse => TutorialManager.instance.entityToBeTamed;

	// a tap on the screen's corner goes on with a message; one on its middle, where the horse stands, feeds or mounts it
	static readonly Vector2 corner = new Vector2(700f, 420f);

	// the player does what step asks (again and again, at most 40 times, as a message waits a second for its tap),
	// and the next step begins
	static void Play(int step, Action act)
	{
		Assert.Equal(step, StepIndex);
		// at most 40 tries, 5 frames apart, 200 frames in all; it stops as soon as the step
		// changes.
		for (int i = 0; i < 40 && StepIndex == step; i++)
		{
			act();
			Frames(5);
		}
		Assert.Equal(step + 1, StepIndex);
	}

	// starts tutorial 5 and plays it up to the taming step: the camera turns to the horse, a tap goes on, the joystick
	// walks the player up to it, the camera turns to it again, the orange is chosen in the item bar and a tap feeds it
	void PlayToTaming()
	{
		StartTutorial(5);
		Next(0);
		Assert.True(Horse is EntityHorse && !Horse.isTamed);
		Play(1, () => Press(corner));
		Play(2, () => Walk(() => false, 10));
		Assert.InRange(Vector3.Distance(Horse.pos, player.pos), 0f, 3f);
		Next(3);
		// the orange is not in the slot the hot bar selects at first: the step waits for its press
		Frames(10);
		Assert.Equal(4, StepIndex);
		Play(4, () => Hold(Item.orange.id));
		Play(5, () => Press(middle));
		// one orange was fed in step 5; the three taps of the next test take it on to 16.
		Assert.Equal(19, world.itemPackage.GetItemCount(Item.orange.id));
	}

	[Fact]
	public void TheHorseIsFedTamedRiddenAndLeftThenFedForFavourFromThePackageAndTheUnicornSummonedTheEndMenuGoesToTheTitle()
	{
		PlayToTaming();
		// taps feed the horse, a second apart, until it is tamed
		Play(6, () => { Press(middle); Frames(30); });
		// taming unlocks slot 4 of the mounts, the horse's.
		Assert.True(Horse.isTamed && world.tamedEntityManager.entitiesCanBeTamed[4].isUnlocked);
		Play(7, () => Press(corner));
		// a tap mounts it; the joystick rides it to the field's edge and back, 30 m; the mount button sets the player down
		Play(8, () => Press(middle));
		// the tap has put the player on this very horse.
		Assert.Same(Horse, player.ridingEntity);
		Walk(() => false, 45);
		Play(9, () => Walk(() => false, 30, -60f));
		Play(10, () => Click(ui.uiPlaying.objBtMount.transform));
		Assert.False(player.isRiding || Horse.isRiding);
		Play(11, () => Press(corner));

		// the package and its mount tab, which opens on the chosen mount's page, the tamed horse's: the step that asks
		// for it is done at once; the favour bar
		Play(12, () => Click(ui.uiPlaying.imgPackage));
		Step();
		Assert.Equal(13, StepIndex);
		Click(ui.uiPackage.uiTabHolder.btTabs[4]);
		// the tab opens on page 4, the tamed horse's, so steps 13 and 14 pass at once.
		Assert.Equal((4, 15), (MountTab.selectedPage, StepIndex));
		Play(15, () => Press(corner));
		Play(16, () => Press(corner));
		// the feed slot, then an orange: the horse digests it
		Play(17, () => Click(MountTab.imgFeedItem));
		int oranges = world.itemPackage.GetItemCount(Item.orange.id);
		Play(18, () => Click(MountTab.GetFeedEntry(Item.orange.id).imgBt));
		// the chosen orange is being digested and one has been taken from the package.
		Assert.Equal((Item.orange.id, oranges - 1), (world.tamedEntityManager.entitiesCanBeTamed[4].feedController.currentFeedItem, world.itemPackage.GetItemCount(Item.orange.id)));
		Play(19, () => Press(corner));
		// the unicorn's page; the horse chosen again does not do, the unicorn chosen does
		Play(20, () => Click(MountTab.pageFlag[7]));
		// choosing the horse again, which is still the chosen mount, leaves the step at 21.
		Click(MountTab.pageFlag[4]);
		Click(MountTab.imgSummonBack);
		Frames(5);
		Assert.Equal((4, 21), (world.tamedEntityManager.selectedEntity, StepIndex));
		Click(MountTab.pageFlag[7]);
		Play(21, () => Click(MountTab.imgSummonBack));
		// the unicorn, slot 7, is now the chosen mount.
		Assert.Equal(7, world.tamedEntityManager.selectedEntity);
		// the package closes, the mount button summons the unicorn and the camera turns to it
		Play(22, () => Click(ui.uiPackage.imgClose));
		Play(23, () => Click(ui.uiPlaying.objBtMount.transform));
		EntityLiving unicorn = TutorialManager.instance.entitySummoned;
		Assert.True(unicorn is EntityUnicorn && unicorn.isTamed && unicorn.gameObject.activeSelf);
		Next(24);
		Play(25, () => Press(corner));

		// the end menu; next goes back to the title
		EndMenu("BtNext");
		Host.Run(300);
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
			Press(middle);
		}
		Frames(5);
		// each tap feeds one orange: 19 - 3 = 16.
		Assert.Equal(16, world.itemPackage.GetItemCount(Item.orange.id));
		Assert.False(Horse.isTamed);
		Assert.Equal(6, StepIndex);
	}
}
