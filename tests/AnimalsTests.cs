/*
 * Tests animal spawning and recycling, behaviour states, combat, taming and riding by driving the
 * game frame by frame through GameRun, plus one test of the behaviour tree's priority selector on
 * its own, with no game running. Most tests start from Site, which lays a stone floor high up with
 * the player on its middle block o looking north. They then spawn animals a few blocks ahead with
 * Spawn and run frames until a behaviour state or a value is reached. Screen input goes through
 * Touch and Tap, and buttons through UICamera.Notify. Hold reads the playing UI's hot bar, so it
 * only works after the world has loaded.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorTree;
using UnityEngine;
using Xunit;

public class AnimalsTests : GameRun
{
	// an animal of that kind on the floor, dz blocks ahead of the player
	EntityLiving Spawn(AnimalType type, float dz)
	{
		// The position is the player's shifted along z, so on a Site floor a positive dz is ahead
		// of him and a negative one behind. The health passed is the kind's maxHealth, read from
		// its prefab in entityList at the index of the AnimalType value.
		return AnimalCreator.instance.Create(new AnimalCreateRequest(type, player.pos + new Vector3(0f, 0f, dz), Quaternion.identity, EntityFactory.instance.entityList[(int)type].GetComponent<EntityLiving>().maxHealth, 0));
	}

	// a tap on the middle of the screen
	static void Tap()
	{
		// Touch runs a frame per call, so the press and the release land in two frames of their
		// own.
		Touch(0, 400f, 240f, TouchPhase.Began);
		Touch(0, 400f, 240f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// puts items in the package and presses the hot-bar slot that holds them
	void Hold(int id, int count)
	{
		world.itemPackage.AddItem(id, count);
		NewUIPlaying playing = GameSceneController.instance.uiPlaying;
		// This picks the first of the six hot-bar slots whose entry has this id; empty slots give
		// null there and never match. First throws if AddItem put the items anywhere else.
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == id);
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", true);
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", false);
	}

	float Distance(Entity entity) => Vector3.Distance(entity.pos, player.pos);

	// moves the player a block a frame along x, onto the ground, as walking would (as in StreamingTests); each frame
	// notes where the animals that AnimalCreator newly handed out stand
	void WalkTo(float x, List<EntityLiving> spawned, List<Vector3> at)
	{
		// seen starts with the animals already handed out, so only ones handed out during the walk
		// are recorded. It is rebuilt after every frame, so a pooled object that leaves Living and
		// comes back counts again.
		HashSet<EntityLiving> seen = new HashSet<EntityLiving>(Living);
		while (Mathf.Abs(player.pos.x - x) > 0.5f)
		{
			Vector3 pos = player.pos;
			// The player moves at most one block a frame toward x. From 2.5 to 8.5 that is six
			// frames, and the loop stops once he is within half a block.
			pos.x += Mathf.Clamp(x - pos.x, -1f, 1f);
			pos.y = world.map.GetHeight(MathHelper.FastFloor(pos.x), MathHelper.FastFloor(pos.z)) + 2;
			player.Transport(pos);
			Step();
			foreach (EntityLiving living in Living.Where(e => !seen.Contains(e)))
			{
				spawned.Add(living);
				at.Add(living.pos);
			}
			seen = new HashSet<EntityLiving>(Living);
		}
		// The condition is always true, so this only runs frames until no chunk waits for its
		// mesh.
		RunUntil(() => true);
	}

	// the kinds listed by the biomes within 24 blocks of a point
	List<int> KindsOfBiomesNear(Vector3 at)
	{
		// Every second block in a 49 by 49 square is sampled, in map coordinates (world position
		// plus centerAxis). Chunks that are not loaded are skipped and kinds repeat, so the list
		// only serves Contains.
		List<int> kinds = new List<int>();
		for (int dx = -24; dx <= 24; dx += 2)
		{
			for (int dz = -24; dz <= 24; dz += 2)
			{
				int x = MathHelper.FastFloor(at.x) + world.centerAxis.x + dx, z = MathHelper.FastFloor(at.z) + world.centerAxis.z + dz;
				// x >> 4 is the index of a 16-block chunk. The arithmetic shift rounds negatives
				// down, so -13 >> 4 is -1.
				if (world.map.IsChunkExist(x >> 4, z >> 4))
				{
					Biome biome = Biome.biomeList[world.map.GetBiomeAt(x, z)];
					kinds.AddRange(biome.GetSpawnListByType(EntityLivingType.Animal).Select(group => group.entityID));
				}
			}
		}
		return kinds;
	}

	[Fact]
	public void AnimalsOfTheBiomesSpawnInChunksThatStreamInAndOnesLeftBehindAreRecycledWithTheirChunk()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		player = world.player;
		Frames(30);
		// a cow in chunk -1, which leaves the map when the player is in chunk 4
		Vector3 behind = new Vector3(-12.5f, world.map.GetHeight(-13 + world.centerAxis.x, 8 + world.centerAxis.z) + 1, 8.5f);
		EntityLiving cow = AnimalCreator.instance.Create(new AnimalCreateRequest(AnimalType.cow, behind, Quaternion.identity, 10f, 0));
		Frames(2);
		// Two frames let the new cow's behaviour tree settle into one of its resting states before
		// the walk.
		Assert.Contains(cow.bevInputData.curState, new[] { "Wander", "Idle" });

		List<EntityLiving> spawned = new List<EntityLiving>();
		List<Vector3> at = new List<Vector3>();
		// 4 * 16 + 8.5 = 72.5 is the middle of chunk 4 along x. After the walk, the map's lowest
		// loaded chunk column must be 0.
		WalkTo(4 * 16 + 8.5f, spawned, at);
		Assert.Equal(0, world.map.chunkRectMinX);
		// the cow is gone with its chunk (its pooled object may already stand for a cow spawned ahead)
		Assert.All(Living, e => Assert.True(world.map.IsChunkExist((MathHelper.FastFloor(e.pos.x) + world.centerAxis.x) >> 4, (MathHelper.FastFloor(e.pos.z) + world.centerAxis.z) >> 4)));
		Assert.True(!cow.gameObject.activeSelf || cow.pos.x + world.centerAxis.x > 0);
		WalkTo(8 * 16 + 8.5f, spawned, at);

		// The animals seen during both walks, up to x 136.5, must all stand beyond map x 48. Each
		// must also be of a kind listed by a biome near the spot where it first appeared.
		Assert.NotEmpty(spawned);
		for (int i = 0; i < spawned.Count; i++)
		{
			Assert.True(at[i].x + world.centerAxis.x > 48f);
			Assert.Contains(spawned[i].entityID, KindsOfBiomesNear(at[i]));
		}
	}

	[Fact]
	public void ChunksPopulatedBeforeTheirAnimalsAreCreatedSpawnEachKindOfTheBiomeUpToThatKindsOwnLimit()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		player = world.player;
		Frames(30);
		AnimalCreator.instance.RecycleAllUnused();
		// the plain's kinds, populated in many chunks before the next frame creates them, as the world's first load does
		System.Random random = new System.Random(1);
		// x and z are map coordinates 16 blocks back from the player on each axis.
		int x = MathHelper.FastFloor(player.pos.x) + world.centerAxis.x - 16, z = MathHelper.FastFloor(player.pos.z) + world.centerAxis.z - 16;
		// The same chunk is populated a hundred times with a Random seeded 1, so the rolled groups
		// are the same on every run.
		for (int i = 0; i < 100; i++)
		{
			AnimalCreator.instance.SpawnAnimalsOnChunkLoaded(world.map, random, Biome.plain, x, z);
		}
		Step();

		foreach (EntityGroupEntry group in Biome.plain.GetSpawnListByType(EntityLivingType.Animal))
		{
			AnimalType type = (AnimalType)group.entityID;
			// The top bound lets the last group overshoot: a group may start one below GetMaxCount
			// and bring up to maxGroupCount. With a limit of 10 and groups of up to 4, that allows
			// 13.
			Assert.InRange(AnimalCreator.instance.usingEntityTable[(int)type].Count, 1, AnimalCreator.instance.GetMaxCount(type) + group.maxGroupCount - 1);
		}
	}

	[Fact]
	public void AHurtCowFleesAWolfChasesAndBitesThePlayerAndAMummyRunsFromTheDaylight()
	{
		Site(0f);
		RunUntil(() => TimeManager.instance.time > 1f);
		EntityLiving cow = Spawn(AnimalType.cow, 1.5f);
		Frames(2);
		// One point of entity damage is enough for the cow to panic within five frames and to
		// reach Escape within 30 more.
		cow.OnDamage(DamageType.Entity, 1f);
		Frames(5);
		Assert.Equal("Panic", cow.bevInputData.curState);
		RunUntil(() => cow.bevInputData.curState == "Escape", 30);
		// Distance is taken once Escape begins, and it must grow over the next 20 frames.
		float near = Distance(cow);
		Frames(20);
		Assert.True(Distance(cow) > near);
		// The cow is handed back so it is not on the floor for the wolf's part.
		AnimalCreator.instance.Recycle(cow);

		EntityLiving wolf = Spawn(AnimalType.wolf, 3f);
		RunUntil(() => wolf.bevInputData.curState == "MoveToTarget", 60);
		// The check runs on the first frame the player's health drops, so exactly one bite is
		// seen: health falls by the wolf's damage.
		RunUntil(() => player.GetHealth() < player.maxHealth, 150);
		Assert.Equal(player.maxHealth - wolf.damage, player.GetHealth());
		Assert.True(Distance(wolf) < 2f);
		AnimalCreator.instance.Recycle(wolf);

		EntityLiving mummy = Spawn(AnimalType.mummy, 2f);
		Frames(5);
		// The mummy takes this state within five frames of spawning. Over the next 20 frames it
		// must gain more than two blocks of distance from the player.
		Assert.Equal("EscapeForSunLight", mummy.bevInputData.curState);
		near = Distance(mummy);
		Frames(20);
		Assert.True(Distance(mummy) > near + 2f);
	}

	// runs frames until the wolf stands by the player, ready to bite or just after
	static void UntilClose(EntityLiving wolf)
	{
		// This waits at most 120 frames and returns without failing if neither state comes,
		// leaving the caller's asserts to catch it.
		RunUntil(() => wolf.bevInputData.curState == "Attack" || wolf.bevInputData.curState == "CoolDown", 120);
	}

	[Fact]
	public void HittingAWolfWithASwordKillsItItDropsItsMeatTheKillCountsAndThePlayerGainsExperience()
	{
		Site(35f);
		RunUntil(() => TimeManager.instance.time > 1f);
		Hold(299, 1);
		// The kill count, the achievement count and the experience are read before the fight, so
		// the asserts compare increments, not absolute values.
		int kills = MissionController.instance.killCounter.killCount[(int)AnimalType.wolf];
		int hunter = GlobalData.achievementManager.achievementArray.Single(a => a is AchievementKill && a.id == (int)AnimalType.wolf).count;
		int experience = player.skillManager.experience;
		EntityLiving wolf = Spawn(AnimalType.wolf, 1.5f);
		// This runs up to ten rounds of waiting for the wolf to close in, striking with a tap and
		// waiting 30 frames. It stops as soon as the wolf's health reaches zero.
		for (int i = 0; i < 10 && wolf.GetHealth() > 0; i++)
		{
			UntilClose(wolf);
			Tap();
			Frames(30);
		}

		Assert.Equal(0f, wolf.GetHealth());
		Assert.Equal(kills + 1, MissionController.instance.killCounter.killCount[(int)AnimalType.wolf]);
		Assert.Equal(hunter + 1, GlobalData.achievementManager.achievementArray.Single(a => a is AchievementKill && a.id == (int)AnimalType.wolf).count);
		Assert.Equal(experience + wolf.exp, player.skillManager.experience);
		// The dead wolf's object goes inactive within 120 frames. Moving the player onto its last
		// position then picks up exactly one item 307.
		RunUntil(() => !wolf.gameObject.activeSelf, 120);
		Assert.False(wolf.gameObject.activeSelf);
		player.Transport(wolf.pos);
		RunUntil(() => world.itemPackage.GetItemCount(307) > 0, 60);
		Assert.Equal(1, world.itemPackage.GetItemCount(307));
	}

	[Fact]
	public void TheWandsMagicHurtsAWolfAndAnArrowSticksInAWallAndIsPickedUpAgain()
	{
		Site(35f);
		RunUntil(() => TimeManager.instance.time > 1f);
		Hold(257, 1);
		Frames(30);
		EntityLiving wolf = Spawn(AnimalType.wolf, 1.5f);
		UntilClose(wolf);
		Tap();
		RunUntil(() => wolf.GetHealth() < wolf.maxHealth, 30);
		// The wolf loses exactly the damage in the held tool's item property.
		Assert.Equal(wolf.maxHealth - ((ItemToolProperty)Item.GetItemProperty(257)).damage, wolf.GetHealth());
		AnimalCreator.instance.Recycle(wolf);

		// a wall across the floor 3 blocks ahead; the arrow is shot from the eyes straight at it
		for (int i = -3; i <= 3; i++)
		{
			// o is already in map coordinates. The wall's two layers, at y 113 and 114, sit on the
			// floor whose top is at 113, and they span all seven of its columns.
			world.map.SetBlockType(o.x + i, 113, o.z + 3, BlockType.Stone);
			world.map.SetBlockType(o.x + i, 114, o.z + 3, BlockType.Stone);
		}
		Vector3 eyes = player.pos + new Vector3(0f, 1.6f, 0f);
		// GetComponent pulls the EntityArrow from the created object, so isHitted and pos can be
		// watched.
		EntityArrow arrow = ProjectileFactory.instance.Create(ProjectileType.Arrow, eyes, Quaternion.identity, Quaternion.identity, 20f, 2f, Entity.CollideLayer.Animal, player.pos).GetComponent<EntityArrow>();
		RunUntil(() => arrow.isHitted, 30);
		Assert.True(arrow.isHitted);
		// Converted back to map z, the arrow must have stopped in the block just before the wall,
		// between o.z + 2 and o.z + 3.
		Assert.InRange(arrow.pos.z + world.centerAxis.z, o.z + 2f, o.z + 3f);
		// Ten frames later the arrow is still active: a stuck arrow stays in the world until it is
		// picked up.
		Frames(10);
		Assert.True(arrow.gameObject.activeSelf);

		// Stepping 1.5 blocks north brings the player close enough to pick the arrow up within 60
		// frames. One frame after the pickup, its object is gone.
		player.Transport(player.pos + new Vector3(0f, 0f, 1.5f));
		RunUntil(() => world.itemPackage.GetItemCount(Item.arrow.id) > 0, 60);
		Assert.Equal(1, world.itemPackage.GetItemCount(Item.arrow.id));
		Step();
		Assert.False(arrow.gameObject.activeSelf);
	}

	/// <summary>
	/// This is the horse's row in the tamable list. Per the asserts below, the same index is used
	/// in mountUnlockArray and is the value selectedEntity takes. FindIndex gives -1 if no row
	/// matches.
	/// </summary>
	int HorseRow => System.Array.FindIndex(world.tamedEntityManager.entitiesCanBeTamed, e => e.id == (int)AnimalType.horse);

	[Fact]
	public void FeedingAWildHorseItsOrangesTamesItTheMountIsUnlockedAndChosenAndTheMountButtonShows()
	{
		// no kind unlocked yet (a kind once unlocked is not tamed again)
		System.Array.Clear(GlobalData.mountUnlockArray, 0, GlobalData.mountUnlockArray.Length);
		Site(35f);
		Hold(Item.orange.id, 20);
		EntityLiving horse = Spawn(AnimalType.horse, 1.5f);
		int feeds = 0;
		// The increment runs after the taming tap and before the condition is checked, so feeds
		// counts the taps made. That is why the oranges left are 20 minus feeds.
		for (; feeds < 12 && !horse.isTamed; feeds++)
		{
			// the horse wanders off and jostles the player between feeds: both are set back in place
			player.Transport(new Vector3(o.x - world.centerAxis.x + 0.5f, 113f, o.z - world.centerAxis.z + 0.5f));
			horse.Transport(player.pos + new Vector3(0f, 0f, 2f));
			Tap();
			// 31 frames keep the feeds apart, since a feed that comes too soon does not count (see
			// the favorability test below).
			Frames(31);
		}

		Assert.True(horse.isTamed);
		Assert.Equal(20 - feeds, world.itemPackage.GetItemCount(Item.orange.id));
		Assert.True(world.tamedEntityManager.entitiesCanBeTamed[HorseRow].isUnlocked);
		Assert.True(GlobalData.mountUnlockArray[HorseRow]);
		Assert.Equal(HorseRow, world.tamedEntityManager.selectedEntity);
		Assert.True(horse.saddle.enabled);
		Assert.True(GameSceneController.instance.uiPlaying.objBtMount.activeSelf);
	}

	/// <summary>
	/// Indexing [0] throws if the playing UI holds no jump button component.
	/// </summary>
	static GameObject JumpButton => GameSceneController.instance.uiPlaying.GetComponentsInChildren<UIPlayingJumpButtonEvent>()[0].gameObject;

	[Fact]
	public void TappingATamedHorseMountsItTheJoystickRidesItFastItJumpsHighAndTheDismountButtonSetsThePlayerDown()
	{
		Site(35f);
		for (int i = 0; i < 49 * 5; i++)
		{
			// This adds a stone layer at y 112 seven blocks wide from o.z + 4 to o.z + 10, with
			// four layers of air above it. It extends Site's floor north, so the ride has ground
			// ahead.
			world.map.SetBlockType(o.x - 3 + i % 7, 112 + i / 49, o.z + 4 + i / 7 % 7, i < 49 ? BlockType.Stone : BlockType.Air);
		}
		Hold(Item.orange.id, 1);
		EntityLiving horse = Spawn(AnimalType.horse, 1.5f);
		// The feeding is skipped: the horse is set tamed and registered with the manager directly.
		horse.isTamed = true;
		world.tamedEntityManager.AddTamedEntity(horse);
		Frames(2);
		Tap();
		Step();
		Assert.True(player.isRiding);
		Assert.Same(horse, player.ridingEntity);
		Assert.True(horse.isRiding);
		Assert.True(GameSceneController.instance.uiPlaying.imgDismount.enabled);

		float z = player.pos.z;
		// Finger 1 presses on the left of the screen, drags 60 pixels up and holds for nine frames
		// before it is released.
		Touch(1, 100f, 100f, TouchPhase.Began);
		Touch(1, 100f, 160f, TouchPhase.Moved);
		Frames(9);
		Touch(1, 100f, 160f, TouchPhase.Ended);
		Input.SetTouches();
		// The ride must cover a third of ridingSpeedForward, give or take 0.3 blocks. The rider
		// stays at the horse's exact position.
		Assert.InRange(player.pos.z - z, horse.ridingSpeedForward / 3f - 0.3f, horse.ridingSpeedForward / 3f + 0.3f);
		Assert.Equal(player.pos, horse.pos);

		float top = 0f;
		UICamera.Notify(JumpButton, "OnPress", true);
		// The loop's increment also runs Step, so each of the 20 rounds samples the height and
		// then advances a frame.
		for (int i = 0; i < 20; i++, Step())
		{
			top = Mathf.Max(top, player.pos.y);
		}
		UICamera.Notify(JumpButton, "OnPress", false);
		RunUntil(() => player.isGrounded, 60);
		// The jump must peak between 2 and 2.3 blocks above the floor's top at 113.
		Assert.InRange(top, 113f + 2f, 113f + 2.3f);

		// Clicking the mount button while riding dismounts at once, with no frame in between. The
		// player is set down at the horse's position.
		UICamera.Notify(GameSceneController.instance.uiPlaying.objBtMount, "OnClick", null);
		Assert.False(player.isRiding);
		Assert.Null(player.ridingEntity);
		Assert.False(horse.isRiding);
		Assert.Equal(player.pos, horse.pos);
	}

	// a leaf that runs while runnable and counts its ticks and exits
	class Leaf : BevNodeTerminal
	{
		public bool runnable;
		public int ticks, exits;
		public Leaf(BevNode parent, bool runnable) : base(parent) { this.runnable = runnable; }
		/// <summary>
		/// Evaluation follows runnable alone. Each execution returns Executing, so the selector
		/// keeps the chosen child running across ticks.
		/// </summary>
		protected override bool _DoEvaluate(object input) => runnable;
		protected override BevRunningStatus _DoExecute(object input, object output) { ticks++; return BevRunningStatus.k_BRS_Executing; }
		protected override void _DoExit(object input, BevRunningStatus status) { exits++; }
	}

	[Fact]
	public void APrioritySelectorRunsItsFirstRunnableChildAndLeavesItForAnEarlierOneThatBecomesRunnable()
	{
		System.IO.Directory.CreateDirectory(dataPath);	// no game runs: only the folder that GameRun clears
		BevNodePrioritySelector root = new BevNodePrioritySelector(null);
		Leaf first = new Leaf(root, false), second = new Leaf(root, true), third = new Leaf(root, true);
		root.AddChildNode(first).AddChildNode(second).AddChildNode(third);
		Assert.True(root.Evaluate(null));
		root.Tick(null, null);
		// Only the second child ticks: the first fails evaluation, and the third is never reached.
		Assert.Equal((0, 1, 0), (first.ticks, second.ticks, third.ticks));

		first.runnable = true;
		Assert.True(root.Evaluate(null));
		root.Tick(null, null);
		// Once the first child becomes runnable, the selector moves to it. The first ticks and the
		// running second is exited once.
		Assert.Equal((1, 1, 0), (first.ticks, second.ticks, third.ticks));
		Assert.Equal(1, second.exits);

		first.runnable = second.runnable = third.runnable = false;
		// With no runnable child, the selector itself fails evaluation.
		Assert.False(root.Evaluate(null));
	}

	[Fact]
	public void FeedingBelowTheThresholdOrTooSoonDoesNotTameAtTheThresholdTheRollTamesAndAFedEnoughWolfIsFriendly()
	{
		Site(0f);
		RunUntil(() => TimeManager.instance.time > 1f);
		EntityLiving below = Spawn(AnimalType.horse, 2f), at = Spawn(AnimalType.horse, -2f), wolf = Spawn(AnimalType.wolf, 3f);
		// The first horse starts two short of the taming threshold and the second one short.
		below.SetTamingState(below.tamingSucceedFavorability - 2, 100);
		at.SetTamingState(at.tamingSucceedFavorability - 1, 100);
		wolf.SetTamingState(wolf.tamingSucceedFavorability - 1, 0);

		Assert.True(below.AddFavorability());
		// The second feed comes right after the first and is refused, so this horse stays one
		// short, neither tamed nor friendly.
		Assert.False(below.AddFavorability());
		Assert.False(below.isTamed || below.IsFriendly());
		Assert.True(at.AddFavorability());
		Assert.True(at.isTamed);
		// The wolf is fed up to the threshold but is not tamed. It only becomes friendly, and 20
		// frames later it wanders or idles near the player.
		Assert.True(wolf.AddFavorability());
		Assert.False(wolf.isTamed);
		Assert.True(wolf.IsFriendly());
		Frames(20);
		Assert.Contains(wolf.bevInputData.curState, new[] { "Wander", "Idle" });
	}

	[Fact]
	public void AnAnimalsArmourLowersADamageAHitWithinASecondAndAFallDoNotCountAndATamedOneTakesNone()
	{
		Site(0f);
		RunUntil(() => TimeManager.instance.time > 1f);
		EntityLiving wolf = Spawn(AnimalType.wolf, 6f), horse = Spawn(AnimalType.horse, -2f);
		wolf.defense = 5f;
		// Defence 5 scales damage by (25 - 5) / 25, so 10 becomes 8. The second hit in the same
		// frame takes nothing, leaving health at max - 8.
		wolf.OnDamage(DamageType.Entity, 10f);
		wolf.OnDamage(DamageType.Entity, 10f);
		Assert.Equal(wolf.maxHealth - 10f * (25f - 5f) / 25f, wolf.GetHealth(), 0.001f);
		// After 31 frames a fall of 10 is applied, and health still reads max - 8, so the fall
		// takes nothing.
		Frames(31);
		wolf.OnDamage(DamageType.Fall, 10f);
		Assert.Equal(wolf.maxHealth - 8f, wolf.GetHealth(), 0.001f);

		horse.isTamed = true;
		horse.OnDamage(DamageType.Entity, 10f);
		// A tamed horse loses no health to an entity's hit.
		Assert.Equal(horse.maxHealth, horse.GetHealth());
	}
}
