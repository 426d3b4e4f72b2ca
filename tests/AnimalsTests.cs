using System.Collections.Generic;
using System.Linq;
using BehaviorTree;
using UnityEngine;
using Xunit;

public class AnimalsTests : GameRun
{
	World world;
	EntityPlayer player;
	Vector3i o;

	static EntityLiving[] Living => AnimalCreator.instance.usingEntityTable.SelectMany(list => list).ToArray();

	// a 7 x 7 stone floor high in the air beside the spawn, its top at y 113; the player stands on its middle
	// block o, looking north (z+) and pitch degrees down (as in PlayerTests)
	void Site(float pitch)
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		player = world.player;
		Frames(30);
		Vector3i c = world.centerAxis;
		o = new Vector3i(MathHelper.FastFloor(player.pos.x) + c.x + 20, 112, MathHelper.FastFloor(player.pos.z) + c.z);
		for (int i = 0; i < 98; i++)
		{
			world.map.SetBlockType(o.x - 3 + i % 7, 111 + i / 49, o.z - 3 + i / 7 % 7, BlockType.Stone);
		}
		player.Transport(new Vector3(o.x - c.x + 0.5f, 113f, o.z - c.z + 0.5f));
		MonoInstance<CameraController>.instance.cameraHolder.eulerAngles = new Vector3(pitch, 0f, 0f);
		Frames(10);
	}

	// an animal of that kind on the floor, dz blocks ahead of the player
	EntityLiving Spawn(AnimalType type, float dz)
	{
		return AnimalCreator.instance.Create(new AnimalCreateRequest(type, player.pos + new Vector3(0f, 0f, dz), Quaternion.identity, EntityFactory.instance.entityList[(int)type].GetComponent<EntityLiving>().maxHealth, 0));
	}

	static void Touch(int finger, float x, float y, TouchPhase phase)
	{
		Input.SetTouches(new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase });
		Step();
	}

	// a tap on the middle of the screen
	static void Tap()
	{
		Touch(0, 400f, 240f, TouchPhase.Began);
		Touch(0, 400f, 240f, TouchPhase.Ended);
		Input.SetTouches();
	}

	// puts items in the package and presses the hot-bar slot that holds them
	void Hold(int id, int count)
	{
		world.itemPackage.AddItem(id, count);
		NewUIPlaying playing = GameSceneController.instance.uiPlaying;
		int slot = Enumerable.Range(0, 6).First(i => world.itemPackage.GetItemPackageEntry(i)?.id == id);
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", true);
		UICamera.Notify(playing.itemEntrys[slot].gameObject, "OnPress", false);
	}

	float Distance(Entity entity) => Vector3.Distance(entity.pos, player.pos);

	// moves the player a block a frame along x, onto the ground, as walking would (as in StreamingTests); each frame
	// notes where the animals that AnimalCreator newly handed out stand
	void WalkTo(float x, List<EntityLiving> spawned, List<Vector3> at)
	{
		HashSet<EntityLiving> seen = new HashSet<EntityLiving>(Living);
		while (Mathf.Abs(player.pos.x - x) > 0.5f)
		{
			Vector3 pos = player.pos;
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
		RunUntil(() => true);
	}

	// the kinds listed by the biomes within 24 blocks of a point
	List<int> KindsOfBiomesNear(Vector3 at)
	{
		List<int> kinds = new List<int>();
		for (int dx = -24; dx <= 24; dx += 2)
		{
			for (int dz = -24; dz <= 24; dz += 2)
			{
				int x = MathHelper.FastFloor(at.x) + world.centerAxis.x + dx, z = MathHelper.FastFloor(at.z) + world.centerAxis.z + dz;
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
		Assert.Contains(Living, e => e.bevInputData.curState == "Wander" || e.bevInputData.curState == "Idle");
		// a cow in chunk -1, which leaves the map when the player is in chunk 4
		Vector3 behind = new Vector3(-12.5f, world.map.GetHeight(-13 + world.centerAxis.x, 8 + world.centerAxis.z) + 1, 8.5f);
		EntityLiving cow = AnimalCreator.instance.Create(new AnimalCreateRequest(AnimalType.cow, behind, Quaternion.identity, 10f, 0));
		Frames(2);

		List<EntityLiving> spawned = new List<EntityLiving>();
		List<Vector3> at = new List<Vector3>();
		WalkTo(4 * 16 + 8.5f, spawned, at);
		Assert.Equal(0, world.map.chunkRectMinX);
		Assert.False(cow.gameObject.activeSelf);
		Assert.Contains(cow, AnimalCreator.instance.storedEntityTable[(int)AnimalType.cow]);
		WalkTo(8 * 16 + 8.5f, spawned, at);

		Assert.NotEmpty(spawned);
		for (int i = 0; i < spawned.Count; i++)
		{
			Assert.True(at[i].x + world.centerAxis.x > 48f);
			Assert.Contains(spawned[i].entityID, KindsOfBiomesNear(at[i]));
		}
	}

	[Fact]
	public void AHurtCowFleesAWolfChasesAndBitesThePlayerAndAMummyRunsFromTheDaylight()
	{
		Site(0f);
		RunUntil(() => TimeManager.instance.time > 1f);
		EntityLiving cow = Spawn(AnimalType.cow, 1.5f);
		Frames(2);
		cow.OnDamage(DamageType.Entity, 1f);
		Frames(5);
		Assert.Equal("Panic", cow.bevInputData.curState);
		RunUntil(() => cow.bevInputData.curState == "Escape", 30);
		float near = Distance(cow);
		Frames(20);
		Assert.True(Distance(cow) > near);
		AnimalCreator.instance.Recycle(cow);

		EntityLiving wolf = Spawn(AnimalType.wolf, 3f);
		RunUntil(() => wolf.bevInputData.curState == "MoveToTarget", 60);
		RunUntil(() => player.GetHealth() < player.maxHealth, 150);
		Assert.Equal(player.maxHealth - wolf.damage, player.GetHealth());
		Assert.True(Distance(wolf) < 2f);
		AnimalCreator.instance.Recycle(wolf);

		EntityLiving mummy = Spawn(AnimalType.mummy, 2f);
		Frames(5);
		Assert.Equal("EscapeForSunLight", mummy.bevInputData.curState);
		near = Distance(mummy);
		Frames(20);
		Assert.True(Distance(mummy) > near + 2f);
	}

	// runs frames until the wolf stands by the player, ready to bite or just after
	static void UntilClose(EntityLiving wolf)
	{
		RunUntil(() => wolf.bevInputData.curState == "Attack" || wolf.bevInputData.curState == "CoolDown", 120);
	}

	[Fact]
	public void HittingAWolfWithASwordKillsItItDropsItsMeatTheKillCountsAndThePlayerGainsExperience()
	{
		Site(35f);
		RunUntil(() => TimeManager.instance.time > 1f);
		Hold(299, 1);
		int kills = MissionController.instance.killCounter.killCount[(int)AnimalType.wolf];
		int hunter = GlobalData.achievementManager.achievementArray.Single(a => a is AchievementKill && a.id == (int)AnimalType.wolf).count;
		int experience = player.skillManager.experience;
		EntityLiving wolf = Spawn(AnimalType.wolf, 1.5f);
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
		RunUntil(() => !wolf.gameObject.activeSelf && world.itemPackage.GetItemCount(307) > 0, 300);
		Assert.False(wolf.gameObject.activeSelf);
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
		Assert.Equal(wolf.maxHealth - ((ItemToolProperty)Item.GetItemProperty(257)).damage, wolf.GetHealth());
		AnimalCreator.instance.Recycle(wolf);

		// a wall across the floor 3 blocks ahead; the arrow is shot from the eyes straight at it
		for (int i = -3; i <= 3; i++)
		{
			world.map.SetBlockType(o.x + i, 113, o.z + 3, BlockType.Stone);
			world.map.SetBlockType(o.x + i, 114, o.z + 3, BlockType.Stone);
		}
		Vector3 eyes = player.pos + new Vector3(0f, 1.6f, 0f);
		EntityArrow arrow = ProjectileFactory.instance.Create(ProjectileType.Arrow, eyes, Quaternion.identity, Quaternion.identity, 20f, 2f, Entity.CollideLayer.Animal, player.pos).GetComponent<EntityArrow>();
		RunUntil(() => arrow.isHitted, 30);
		Assert.True(arrow.isHitted);
		Assert.InRange(arrow.pos.z + world.centerAxis.z, o.z + 2f, o.z + 3f);
		Frames(10);
		Assert.True(arrow.gameObject.activeSelf);

		player.Transport(player.pos + new Vector3(0f, 0f, 1.5f));
		RunUntil(() => world.itemPackage.GetItemCount(Item.arrow.id) > 0, 60);
		Assert.Equal(1, world.itemPackage.GetItemCount(Item.arrow.id));
		Step();
		Assert.False(arrow.gameObject.activeSelf);
	}
}
