/*
 * Drives the player through simulated touches, NGUI notifications and frame steps, then checks the
 * world map, the package and the player's state. Set and At work in map block coordinates, while
 * player.pos and tapped points are world points offset from them by world.centerAxis, so the tests
 * keep adding or subtracting it. DigFrames counts one frame per Touch call. Hold must run before a
 * press so that the right hot-bar slot is selected.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameRun
{
	void Set(int x, int y, int z, BlockType type)
	{
		world.map.SetBlockType(x, y, z, type);
	}

	BlockType At(int x, int y, int z)
	{
		return world.map.GetBlockType(x, y, z);
	}

	// the ground ahead, where the player looks from Site(60)
	BlockType Ahead => At(o.x, 112, o.z + 1);

	// runs frames until done() holds, for at most maxFrames
	static void Until(System.Func<bool> done, int maxFrames)
	{
		// Stops early once done() holds but asserts nothing, so a caller that needs the condition
		// checks it afterwards.
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			Step();
		}
	}

	// the left thumb pushes the joystick fully forward, and lets go
	static void PushJoystick()
	{
		// Finger 1 goes down at (100, 100) and moves 60 pixels up the screen; no Ended follows, so
		// the joystick stays pushed until ReleaseJoystick.
		Touch(1, 100f, 100f, TouchPhase.Began);
		Touch(1, 100f, 160f, TouchPhase.Moved);
	}

	static void ReleaseJoystick()
	{
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
	}

	/// <summary>
	/// The first UIPlayingJumpButtonEvent under the playing UI; tests send its press and its
	/// release as separate notifications so the button can be held across frames.
	/// </summary>
	static GameObject JumpButton => MonoInstance<GameSceneController>.instance.uiPlaying.GetComponentsInChildren<UIPlayingJumpButtonEvent>()[0].gameObject;

	// a touch on the middle of the screen, held for the given frames (0: a tap)
	static void Press(int frames)
	{
		// Uses finger 0, so it never clashes with the joystick's finger 1 or the view drag's
		// finger 2.
		Touch(0, 400f, 240f, TouchPhase.Began);
		for (int i = 0; i < frames; i++)
		{
			Touch(0, 400f, 240f, TouchPhase.Stationary);
		}
		Touch(0, 400f, 240f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// puts items in the package and presses the hot-bar slot that holds them
	void Hold(int id, int count)
	{
		world.itemPackage.AddItem(id, count);
		NewUIPlaying playing = MonoInstance<GameSceneController>.instance.uiPlaying;
		// Searches only the first six package slots; First throws if the item landed outside them,
		// which fails the test before any press.
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == id);
		// A press followed by a release selects the slot, and the assert below checks that the
		// hand now holds the item.
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", true);
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", false);
		Assert.Equal(id, world.handHolder.currentHoldItemId);
	}

	[Fact]
	public void TheJoystickWalksThePlayerUpToAWallTheJumpButtonLiftsHimAndADragTurnsHisView()
	{
		Site(0f);
		float x = player.pos.x, z = player.pos.z;
		// The two-high stone wall at z+3 spans seven blocks across x, so the straight walk meets
		// it whatever the player's exact x.
		for (int i = -3; i <= 3; i++)
		{
			Set(o.x + i, 113, o.z + 3, BlockType.Stone);
			Set(o.x + i, 114, o.z + 3, BlockType.Stone);
		}
		PushJoystick();
		Frames(60);
		// The walk ends 2.2 blocks on, stopped by the wall, and x does not drift because the view
		// faces straight along z.
		Assert.Equal(z + 2.2f, player.pos.z, 0.01f);
		Assert.Equal(x, player.pos.x, 0.01f);
		ReleaseJoystick();

		UICamera.Notify(JumpButton, "OnPress", true);
		Frames(8);
		Assert.True(player.pos.y > 114f);
		UICamera.Notify(JumpButton, "OnPress", false);
		// The wall's top is at 115, higher than the jump reached, so he falls back onto the floor
		// at 113 instead of landing on the wall.
		Frames(30);
		Assert.Equal(113f, player.pos.y, 0.01f);

		Touch(2, 500f, 300f, TouchPhase.Began);
		for (int i = 1; i <= 10; i++)
		{
			Touch(2, 500f + 20f * i, 300f, TouchPhase.Moved);
		}
		Touch(2, 700f, 300f, TouchPhase.Ended);
		Input.SetTouches();
		// Ten moves of 20 pixels drag the finger 200 pixels to the right, which turns the view by
		// 30 degrees, 0.15 degree a pixel.
		Assert.Equal(30f, player.GetRotation().eulerAngles.y, 0.1f);
	}

	[Fact]
	public void TheTutorialsSwitchesLockWalkingTurningDiggingAndTapping()
	{
		Site(60f);
		InputHandler input = player.GetComponent<InputHandler>();
		// All four switches are off before any input, so every action below must leave no trace.
		input.isMovable = input.isRotatable = input.isDiggable = input.isInteractable = false;
		Vector3 at = player.pos;
		PushJoystick();
		Frames(30);
		ReleaseJoystick();
		// The dirt ahead gives the 45-frame hold something to dig and the tap a face on which to
		// place the held stone.
		Set(o.x, 112, o.z + 1, BlockType.Dirt);
		Hold((int)BlockType.Stone, 1);
		Press(45);
		Press(0);
		Touch(2, 500f, 300f, TouchPhase.Began);
		Touch(2, 600f, 300f, TouchPhase.Moved);
		Touch(2, 600f, 300f, TouchPhase.Ended);
		Input.SetTouches();

		Assert.Equal(at, player.pos);
		Assert.Equal(0f, player.GetRotation().eulerAngles.y);
		Assert.Equal(BlockType.Dirt, Ahead);
		Assert.Equal(BlockType.Air, At(o.x, 113, o.z + 1));
	}

	[Fact]
	public void WalkingIntoALadderClimbsItTheJumpButtonSwimsUpInWaterAndOutOverABank()
	{
		Site(0f);
		Vector3i c = world.centerAxis;
		// Builds a four-high stone column two blocks ahead, with a ladder placed on the near face
		// of each block; the 0.01 offset puts the tapped point just past that face.
		for (int y = 113; y < 117; y++)
		{
			Set(o.x, y, o.z + 2, BlockType.Stone);
			world.blockAdder.ChangeCurrentBlockType(BlockType.Ladder);
			Assert.True(world.blockAdder.AddBlockAt(new Vector3(o.x - c.x + 0.5f, y + 0.5f, o.z + 2 - c.z + 0.01f)));
		}
		PushJoystick();
		// He counts as up only when above 116.9 and grounded, that is, standing on the column's
		// top at 117; 120 frames cap the climb.
		Until(() => player.pos.y > 116.9f && player.isGrounded, 120);
		ReleaseJoystick();
		Assert.Equal(117f, player.pos.y, 0.01f);
		// Standing over the column's cell, two blocks ahead, shows he stepped onto it rather than
		// falling back.
		Assert.Equal(o.z + 2, MathHelper.FastFloor(player.pos.z) + c.z);

		WaterShaft();
		Assert.True(player.isInWater);
		Assert.Equal(113f, player.pos.y, 0.01f);
		UICamera.Notify(JumpButton, "OnPress", true);
		Frames(30);
		// Holding jump for 30 frames raises him more than two blocks above the shaft's bottom.
		Assert.True(player.pos.y > 115f);

		// at the surface, with the bank a block above it, the joystick pushed against the bank and jump held bring him out
		Set(o.x - 2, 117, o.z + 1, BlockType.Stone);
		PushJoystick();
		// Waits until he is past the middle of the bank's cell before the joystick and then the
		// jump are let go.
		Until(() => player.pos.z + c.z > o.z + 1.5f, 60);
		ReleaseJoystick();
		UICamera.Notify(JumpButton, "OnPress", false);
		Until(() => player.isGrounded, 60);
		// The bank's top is one block above the shaft wall, which ends at 116, so he stands at
		// 118.
		Assert.Equal(118f, player.pos.y, 0.01f);
	}

	// a shaft of water 4 deep beside the floor's middle, with the player at its bottom
	void WaterShaft()
	{
		// Water fills x-2 for four levels, walled with stone on all four sides so he cannot leave
		// the column sideways.
		for (int y = 113; y < 117; y++)
		{
			Set(o.x - 2, y, o.z, BlockType.WaterStill);
			Set(o.x - 1, y, o.z, BlockType.Stone);
			Set(o.x - 3, y, o.z, BlockType.Stone);
			Set(o.x - 2, y, o.z - 1, BlockType.Stone);
			Set(o.x - 2, y, o.z + 1, BlockType.Stone);
		}
		// Moves him into the middle of the shaft's bottom cell, then gives ten frames for his
		// water state to settle.
		player.Transport(new Vector3(o.x - 2 - world.centerAxis.x + 0.5f, 113f, o.z - world.centerAxis.z + 0.5f));
		Frames(10);
	}

	[Fact]
	public void HoldingATouchOnABlockWithAPickaxeDigsItItsDropIsCollectedThePickaxeWearsAndExperienceGrows()
	{
		Site(60f);
		Hold(259, 1);
		int experience = player.skillManager.experience;
		DiggingProgress progress = MonoInstance<GameSceneController>.instance.diggingProgress;
		Touch(0, 400f, 240f, TouchPhase.Began);
		// The loop ends as soon as the stone is gone, so the number of held frames is not fixed;
		// 90 is a cap.
		for (int i = 0; i < 90 && Ahead == BlockType.Stone; i++)
		{
			Touch(0, 400f, 240f, TouchPhase.Stationary);
			// At frame 25, about half of the dig has passed: a hold of 8 or 9 frames plus 34 dig
			// frames gives (25 - 8.5) / 34, about 0.49, inside the 0.4 to 0.6 range.
			if (i == 25)
			{
				Assert.True(progress.IsPlaying());
				Assert.InRange(progress.imgForeground.fillAmount, 0.4f, 0.6f);
			}
		}
		Touch(0, 400f, 240f, TouchPhase.Ended);
		Input.SetTouches();
		Assert.Equal(BlockType.Air, Ahead);
		// The dug block's drop takes some frames to reach the player; 90 frames cap the wait.
		RunUntil(() => world.itemPackage.GetItemCount((int)BlockType.Stone) > 0, 90);

		Assert.Equal(1, world.itemPackage.GetItemCount((int)BlockType.Stone));
		ItemPackageEntry pickaxe = world.itemPackage.GetItemPackageEntry(0);
		Assert.Equal(pickaxe.maxDurability - 1, pickaxe.durability);
		Assert.Equal(experience + 1, player.skillManager.experience);
	}

	// frames of a held touch until the block goes that the player, moved dx blocks along x, looks at
	int DigFrames(BlockType type, int dx)
	{
		Vector3i c = world.centerAxis;
		// Each call digs in its own column, dx blocks along x, so earlier holes do not change the
		// next measurement.
		player.Transport(new Vector3(o.x + dx - c.x + 0.5f, 113f, o.z - c.z + 0.5f));
		Set(o.x + dx, 112, o.z + 1, type);
		// Five frames let the player settle after the move before the touch begins.
		Frames(5);
		Touch(0, 400f, 240f, TouchPhase.Began);
		int frames = 0;
		// Counts one frame per Stationary touch until the block changes, with 300 as a cap, so a
		// block that never goes returns 300.
		for (; frames < 300 && At(o.x + dx, 112, o.z + 1) == type; frames++)
		{
			Touch(0, 400f, 240f, TouchPhase.Stationary);
		}
		Touch(0, 400f, 240f, TouchPhase.Ended);
		Input.SetTouches();
		return frames;
	}

	[Fact]
	public void DigTimeFollowsTheBlocksHardnessAndTheHeldTool()
	{
		Site(60f);
		int stoneByHand = DigFrames(BlockType.Stone, -2);
		int dirtByHand = DigFrames(BlockType.Dirt, -1);
		Hold(259, 1);
		int stoneByPickaxe = DigFrames(BlockType.Stone, 1);
		Hold(Item.woodHoe.id, 1);
		int stoneByHoe = DigFrames(BlockType.Stone, 2);

		// the hold takes 8 or 9 frames (0.3 s on a float clock); then 100% at 66.666 / hardness % a second, a third of it
		// without the block's tool, twice it with a wood one: stone 1.5 by hand 205 frames, with a wood pickaxe 34, dirt 0.5 23
		Assert.InRange(stoneByHand, 8 + 205, 9 + 205);
		Assert.InRange(dirtByHand, 8 + 23, 9 + 23);
		Assert.InRange(stoneByPickaxe, 8 + 34, 9 + 34);
		// The hoe's range matches digging by hand, so a hoe counts as no tool for stone.
		Assert.InRange(stoneByHoe, 8 + 205, 9 + 205);
	}

	[Fact]
	public void TappingAFaceWithABlockSelectedOnTheHotBarPlacesItAndTakesItFromThePackage()
	{
		Site(60f);
		Hold((int)BlockType.Stone, 3);
		// The tap places the stone on the top face of the ground ahead, at 113, and uses one of
		// the three.
		Press(0);

		Assert.Equal(BlockType.Stone, At(o.x, 113, o.z + 1));
		Assert.Equal(2, world.itemPackage.GetItemCount((int)BlockType.Stone));
	}

	[Fact]
	public void PlacingIsRefusedInThePlayersOwnCellWithoutRoomAndWhereTheBlockCannotStay()
	{
		Site(60f);
		Vector3i c = world.centerAxis;
		// the tapped point just inside the top face of the floor block (x, 112, z)
		System.Func<int, Vector3> top = x => new Vector3(x - c.x + 0.5f, 112.99f, o.z - c.z + 0.5f);
		Hold((int)BlockType.Stone, 1);
		// The stone would go into the player's own cell, so nothing is placed.
		world.AddBlockAt(top(o.x));
		Assert.Equal(BlockType.Air, At(o.x, 113, o.z));
		Hold((int)BlockType.Ladder, 1);
		// A ladder tapped onto the floor's top face at x+2 is refused.
		world.AddBlockAt(top(o.x + 2));
		Assert.Equal(BlockType.Air, At(o.x + 2, 113, o.z));
		Hold((int)BlockType.WoodDoor, 2);
		// Stone at 114 leaves no room for the door's top half above x-2.
		Set(o.x - 2, 114, o.z, BlockType.Stone);
		world.AddBlockAt(top(o.x - 2));
		Assert.Equal(BlockType.Air, At(o.x - 2, 113, o.z));
		// All three refusals leave the package unchanged.
		Assert.Equal((1, 1), (world.itemPackage.GetItemCount((int)BlockType.Stone), world.itemPackage.GetItemCount((int)BlockType.Ladder)));

		// At x-3 there is room, so both halves go in and one of the two doors is spent.
		world.AddBlockAt(top(o.x - 3));
		Assert.Equal(BlockType.WoodDoor, At(o.x - 3, 113, o.z));
		Assert.Equal(BlockType.WoodDoorTop, At(o.x - 3, 114, o.z));
		Assert.Equal(1, world.itemPackage.GetItemCount((int)BlockType.WoodDoor));
	}

	[Fact]
	public void EachHeldItemsTapDoesItsOwnThingTheHoePloughsTheWandShootsTheLilyFloatsTheLandmarkMarks()
	{
		Site(60f);
		Set(o.x, 112, o.z + 1, BlockType.Dirt);
		Hold(Item.woodHoe.id, 1);
		Press(0);
		Assert.Equal(BlockType.FarmLand, Ahead);

		Hold(257, 1);
		// Thirty frames pass before the tap with item 257, whose package entry 1 then loses one
		// point of durability.
		Frames(30);
		Press(0);
		ItemPackageEntry wand = world.itemPackage.GetItemPackageEntry(1);
		Assert.Equal(wand.maxDurability - 1, wand.durability);

		// Water goes under the lily's target cell, so the lily sits on top of it, at 113.
		Set(o.x, 112, o.z + 1, BlockType.Water);
		Hold((int)BlockType.WaterLily, 1);
		Press(0);
		Assert.Equal(BlockType.WaterLily, At(o.x, 113, o.z + 1));

		// The lily is cleared and stone put back so the landmark tap hits a solid block.
		Set(o.x, 113, o.z + 1, BlockType.Air);
		Set(o.x, 112, o.z + 1, BlockType.Stone);
		Hold(Item.indicatorRed.id, 1);
		Press(0);
		Transform red = MonoInstance<IndicatorManager>.instance.indicators[(int)IndicatorManager.Type.Red];
		Assert.True(red.gameObject.activeSelf);
		// The red indicator sits in the tapped block's z cell once converted back to block
		// coordinates, and the one landmark is used up.
		Assert.Equal(o.z + 1, MathHelper.FastFloor(red.position.z) + world.centerAxis.z);
		Assert.Equal(0, world.itemPackage.GetItemCount(Item.indicatorRed.id));
	}

	[Fact]
	public void HoldingATouchWithBreadEatsItAndTheFoodLevelAndSaturationRise()
	{
		Site(60f);
		// Food starts at 10 with no saturation, so any rise comes only from eating.
		player.hungerController.Reset(10, 0f, 0f);
		Hold(306, 2);
		Press(40);

		// One bread eaten during the 40-frame hold: food goes from 10 to 15, saturation from 0 to
		// 6, and one of the two is left.
		Assert.Equal(15, player.hungerController.GetFoodLevel());
		Assert.Equal(6f, player.hungerController.GetFoodSaturationLevel());
		Assert.Equal(1, world.itemPackage.GetItemCount(306));
	}

	[Fact]
	public void ExhaustionTakesSaturationFirstThenFoodAndAnEmptyFoodLevelCostsHealthEveryFourSeconds()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		HungerController hunger = world.player.hungerController;
		Frames(30);
		// Food 1 and saturation 1; each 4.5 of exhaustion then takes one step down, from
		// saturation first.
		hunger.Reset(1, 1f, 0f);
		hunger.AddFoodExhuastion(4.5f);
		Step();
		Assert.Equal((1, 0f), (hunger.GetFoodLevel(), hunger.GetFoodSaturationLevel()));
		hunger.AddFoodExhuastion(4.5f);
		Step();
		Assert.Equal(0, hunger.GetFoodLevel());
		// Health holds at 20 for 119 frames and has lost one point two frames later, which
		// brackets the first tick of the empty food level.
		Frames(119);
		Assert.Equal(20f, world.player.GetHealth());
		Frames(2);
		Assert.Equal(19f, world.player.GetHealth());
	}

	void Fall(float height)
	{
		// Lifts him straight up; the single Step runs one frame after the lift before the wait for
		// landing starts, and 150 frames cap the fall.
		player.Transport(player.pos + Vector3.up * height);
		Step();
		RunUntil(() => player.isGrounded, 150);
	}

	// clicks the revive panel's button, as the player does, and waits until he has landed
	void Revive()
	{
		UIRevive revive = MonoInstance<GameSceneController>.instance.uiRevive;
		UICamera.Notify(revive.GetComponentsInChildren<UIButton>()[0].gameObject, "OnClick", null);
		// Waits up to 600 frames until the world has loaded and he has landed more than one block
		// below the spawn height.
		RunUntil(() => world.isLoaded && player.isGrounded && player.pos.y < world.worldPlayerSpawnPosition.y - 1f, 600);
	}

	void AssertRevivedAtTheSpawn()
	{
		GameSceneController controller = MonoInstance<GameSceneController>.instance;
		Assert.False(player.IsDead);
		Assert.Equal(player.maxHealth, player.GetHealth());
		// x and z are compared in block coordinates by adding centerAxis back; y is left to the
		// grounded check.
		Assert.Equal(world.worldPlayerSpawnPosition.x, player.pos.x + world.centerAxis.x, 0.01f);
		Assert.Equal(world.worldPlayerSpawnPosition.z, player.pos.z + world.centerAxis.z, 0.01f);
		Assert.True(player.isGrounded);
		Assert.False(controller.uiRevive.gameObject.activeSelf);
		Assert.True(controller.uiPlaying.gameObject.activeSelf);
	}

	[Fact]
	public void CactusAndFallsHurtAtZeroHealthTheRevivePanelShowsItsPriceAndItsButtonBringsThePlayerBackAtTheSpawn()
	{
		Site(0f);
		// Places a cactus two blocks ahead; walking into it costs exactly one point.
		Set(o.x, 113, o.z + 2, BlockType.Cactus);
		PushJoystick();
		Until(() => player.GetHealth() < player.maxHealth, 60);
		ReleaseJoystick();
		// After 20 more frames the loss is still exactly one point.
		Frames(20);
		Assert.Equal(player.maxHealth - 1, player.GetHealth());
		Fall(12f);
		// A fall of 12 blocks costs 9 more points: max - 1 - 9.
		Assert.Equal(player.maxHealth - 10, player.GetHealth());
		// A fall of 14 blocks takes what is left, so he dies.
		Fall(14f);

		GameSceneController controller = MonoInstance<GameSceneController>.instance;
		Assert.True(player.IsDead);
		Assert.True(controller.uiRevive.gameObject.activeSelf);
		Assert.False(controller.uiPlaying.gameObject.activeSelf);
		// The price shown is the revive money for the player's current level.
		Assert.Equal(GlobalData.reviveMoney[player.skillManager.Level].ToString(), controller.uiRevive.txtMoney.text);
		Revive();
		AssertRevivedAtTheSpawn();
	}

	[Fact]
	public void AWorldSavedWithADeadPlayerOpensOnTheRevivePanelAndHeRevivesWithHisLevelsHealth()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		Frames(30);
		// Adds the experience that reaches level 3, then a 100-point hit kills him before the
		// world is left and saved.
		world.player.skillManager.AddExperience(SkillManager.GetLevelExperience(3));
		world.player.OnDamage(DamageType.Entity, 100f, 0);
		GameSceneController.instance.BackToTitle();
		Host.Run(-1);

		world = StartWorld(new HostOptions { worldID = 0 });
		player = world.player;
		Assert.True(player.IsDead);
		Assert.True(MonoInstance<GameSceneController>.instance.uiRevive.gameObject.activeSelf);
		Revive();
		AssertRevivedAtTheSpawn();
		// He comes back with the maximum health of level 3.
		Assert.Equal(PlayerFileReader.maxHealth[3], player.GetHealth());
	}

	[Fact]
	public void AHitIsLoweredByTheDefenseAFallIsNotAndASecondHitWithinHalfASecondDoesNotCount()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		player = world.player;
		RunUntil(() => player.isGrounded);
		// Applies a defence buff of 5; the asserted formula divides by 25.
		player.playerBuffController.SetBuff(GainType.Defence, 5f, 10f);

		player.OnDamage(DamageType.Entity, 10f);
		player.OnDamage(DamageType.Entity, 10f);
		// The first hit costs 10 × (25 − 5) / 25 = 8, leaving 12; the second, in the same frame,
		// costs nothing.
		Assert.Equal(20f - 10f * (25 - 5) / 25, player.GetHealth(), 0.001f);
		Frames(20);
		player.OnDamage(DamageType.Fall, 5f);
		// Twenty frames later a fall of 5 takes its full 5 points, without the defence: 20 − 8 − 5
		// = 7.
		Assert.Equal(20f - 8f - 5f, player.GetHealth(), 0.001f);
	}

	[Fact]
	public void AWolfBesideThePlayerBitesHim()
	{
		Site(0f);
		// Spawns a wolf 2.5 blocks ahead along z; it is given 150 frames to bite.
		MonoInstance<AnimalCreator>.instance.Create(new AnimalCreateRequest(AnimalType.wolf, player.pos + new Vector3(0f, 0f, 2.5f), Quaternion.identity, 12f, 0));
		RunUntil(() => player.GetHealth() < player.maxHealth, 150);

		Assert.True(player.GetHealth() < player.maxHealth);
	}
}
