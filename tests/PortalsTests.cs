/*
 * Builds portals block by block as a player would, taps them to open the portal panel, and drives
 * that panel with NGUI notifications to activate, name, travel and enter dungeon boss stages.
 * Begin must run first: it starts world 0 and caches the scene controller and the portal panel in
 * the shared fields. Positions are kept as map block coordinates and turned into world points by
 * subtracting world.centerAxis before placing or tapping. Several tests leave to the title and
 * start the world again, to check what was saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PortalsTests : GameRun
{
	/// <summary>
	/// Set by Begin for the current test.
	/// </summary>
	GameSceneController ui;
	UIPortal panel;

	void Begin()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		ui = MonoInstance<GameSceneController>.instance;
		panel = ui.uiPortal;
	}

	// a click as NGUI delivers it, then a frame
	static void Click(Component widget)
	{
		UICamera.Notify(widget.gameObject, "OnClick", null);
		// The Step lets the click's effects show before the next check.
		Step();
	}

	// a stone floor at y 112 (the air cleared above) with the player on it; returns the block on the floor two ahead of him
	Vector3i Site()
	{
		Vector3i ahead = Floor(4);
		// y 113 is the layer on top of the stone floor at 112.
		return new Vector3i(ahead.x, 113, ahead.z);
	}

	/// <summary>
	/// Eight (dx, dz) pairs, the cells around a core in a 3×3 square, row by row; taking only the
	/// first seven leaves out (1, 1).
	/// </summary>
	static readonly int[] ring = { -1, -1, 0, -1, 1, -1, -1, 0, 1, 0, -1, 1, 0, 1, 1, 1 };

	// a block placed on the floor as the player places it
	void Place(BlockType type, int x, int y, int z)
	{
		Vector3i c = world.centerAxis;
		world.blockAdder.ChangeCurrentBlockType(type);
		// The point is 0.01 below the target's own y, just inside the top face of the block under
		// it, so the new block lands on that face.
		Assert.True(world.blockAdder.AddBlockAt(new Vector3(x - c.x + 0.5f, y - 0.01f - c.y, z - c.z + 0.5f)));
	}

	// a portal built of its blocks on the floor: its eight bases (or the first few), then its core (the portal's key)
	Vector3i Build(Vector3i core, int bases = 8)
	{
		for (int i = 0; i < bases; i++)
		{
			Place(BlockType.PortalBase, core.x + ring[2 * i], core.y, core.z + ring[2 * i + 1]);
		}
		// The core goes last, on a finished ring; the Step after it lets the portal register.
		Place(BlockType.Portal, core.x, core.y, core.z);
		Step();
		return core;
	}

	// a tap on the screen where the block shows
	static void Tap(World world, Vector3i block)
	{
		Vector3i c = world.centerAxis;
		// Aims 0.9 up the block, near its top, so the tap hits that block.
		Vector3 at = Camera.mainCamera.WorldToScreenPoint(new Vector3(block.x - c.x + 0.5f, block.y - c.y + 0.9f, block.z - c.z + 0.5f));
		Input.SetMouse(at, true);
		Step();
		Input.SetMouse(at, false);
		// The mouse is down for one frame, then up, then two more frames pass for the panel to
		// react.
		Frames(2);
	}

	[Fact]
	public void APortalBuiltOfItsBlocksOpensItsPanelIsActivatedNamedAndTakesThePlayerToAnotherAndIsSavedWithTheWorld()
	{
		Begin();
		PortalController portals = world.portalController;
		// Two amethysts pay for activating both portals below.
		world.itemPackage.AddItem(Item.amethystOre.id, 2);
		Vector3i home = Build(Site());
		Assert.Single(portals.GetPortalList(PortalType.Main));
		// A complete ring with its core makes one portal, inactive until paid for.
		Assert.False(portals.GetPortalList(PortalType.Main)[0].isActive);

		// Adds a portal mission by hand so that its completion can be watched; its arguments are
		// used as they stand.
		TopologyNode mission = new TopologyNode(new MissionPortal("Activate {0} portal", 1, null, 80, 1, 2));
		MissionController.instance.ActivedMission.Add(mission);
		Tap(world, home);
		Assert.True(panel.gameObject.activeSelf);
		// The crystal image is off while the portal is inactive.
		Assert.False(panel.imgCrystal.enabled);
		Step();
		Assert.False(mission.mission.IsCompleted);
		Click(panel.imgPortalState);
		Assert.True(portals.GetPortalList(PortalType.Main)[0].isActive);
		Assert.True(mission.mission.IsCompleted);
		Assert.True(panel.imgCrystal.enabled);
		// Activation spent one amethyst and completed the mission.
		Assert.Equal(1, world.itemPackage.GetItemCount(Item.amethystOre.id));
		panel.inputField.value = "Home";
		panel.inputField.Submit();
		Assert.Equal("Home", portals.GetPortalList(PortalType.Main)[0].name.ToString());
		Click(panel.GetComponentsInChildren<UIButton>().First(button => button.name == "BtClose"));
		Assert.True(ui.uiPlaying.gameObject.activeSelf);

		// far away, a second portal takes him back home: the chunks there are read back with the portal in them
		world.TransportPlayer(new Vector3(home.x + 1000, 120, home.z));
		// The wait lets the area 1000 blocks away along x load before the second portal is built
		// there.
		RunUntil(() => world.isLoaded);
		Vector3i away = Build(Site());
		Tap(world, away);
		Step();
		Click(panel.imgPortalState);
		// The second activation spends the last amethyst.
		Assert.Equal(0, world.itemPackage.GetItemCount(Item.amethystOre.id));
		UIPortalEntry entry = panel.GetFirstPortalEntry();
		Assert.Equal("Home", entry.portalName.text);
		// Choosing the Home entry, then Enter, takes him there and closes the panel.
		Click(entry);
		Click(panel.imgPortalEnter);
		Assert.False(panel.gameObject.activeSelf);
		RunUntil(() => world.isLoaded);
		Vector3 at = world.player.pos + world.centerAxis;
		// He arrives within a block of home's core on x and z.
		Assert.InRange(at.x, home.x - 0.5f, home.x + 1.5f);
		Assert.InRange(at.z, home.z - 0.5f, home.z + 1.5f);
		Assert.Equal(BlockType.Portal, world.map.GetBlockType(home.x, home.y, home.z));

		GameSceneController.instance.BackToTitle();
		Host.Run(-1);
		world = StartWorld(new HostOptions { worldID = 0 });
		// After the reload, both portals are listed in build order, with the given name and the
		// second portal's default name, and both are active.
		Assert.Equal(new[] { "Home:True", "Portal 2:True" }, world.portalController.GetPortalList(PortalType.Main).ConvertAll(p => p.name + ":" + p.isActive));
		Assert.Equal(away, world.portalController.GetPortalList(PortalType.Main)[1].key);
	}

	[Fact]
	public void APortalIsMadeOnlyByACoreInACompleteRingAndIsActivatedOnlyWithAnAmethyst()
	{
		Begin();
		// Seven bases leave the ring open, so the core makes no portal.
		Vector3i core = Build(Site(), 7);
		Assert.Empty(world.portalController.GetPortalList(PortalType.Main));
		world.blockRemover.DigBlockAt(core);
		// The core is dug out, the missing eighth base at (1, 1) is placed, and then only the core
		// is placed again; now the portal is made, keyed by the core.
		Place(BlockType.PortalBase, core.x + 1, core.y, core.z + 1);
		Build(core, 0);
		PortalInfo portal = Assert.Single(world.portalController.GetPortalList(PortalType.Main));
		Assert.Equal(core, portal.key);

		world.itemPackage.RemoveItem(Item.amethystOre.id, world.itemPackage.GetItemCount(Item.amethystOre.id));
		// With no amethyst, TryCreate leaves the portal inactive; once one is added, the same call
		// activates it.
		world.portalController.TryCreate(core);
		Assert.False(portal.isActive);
		world.itemPackage.AddItem(Item.amethystOre.id, 1);
		world.portalController.TryCreate(core);
		Assert.True(portal.isActive);
		// Activation sets the metadata of the base at x-1 to 1; the panel test checks that it goes
		// back to 0.
		Assert.Equal(1, world.map.GetBlockMetaData(core.x - 1, core.y, core.z));
	}

	[Fact]
	public void ThePanelRefusesToGoWithoutAChoiceOrFromAnInactivePortalAndToDeactivateIntoAFullPackage()
	{
		Begin();
		world.itemPackage.AddItem(Item.amethystOre.id, 1);
		Vector3i site = Site(), player = world.player.pos + world.centerAxis;
		// Mirrored through the player: as far behind him as the site is ahead.
		Vector3i other = Build(new Vector3i(2 * player.x - site.x, site.y, 2 * player.z - site.z));
		// Activates that far portal with the one amethyst, so it lists as a destination while the
		// new one stays inactive.
		world.portalController.TryCreate(other);
		Vector3i here = Build(site);
		Tap(world, here);
		Step();

		// Enter with no entry chosen is refused.
		Click(panel.imgPortalEnter);
		Assert.Equal(GlobalStringManager.dict["error_portal_not_select"], ui.uiMessage.txtNotice.text);
		Click(panel.GetFirstPortalEntry());
		Click(panel.imgPortalEnter);
		// Travel from the inactive portal is refused, and the panel stays open.
		Assert.Equal(GlobalStringManager.dict["error_portal_unative"], ui.uiMessage.txtNotice.text);
		Assert.True(panel.gameObject.activeSelf);

		world.itemPackage.AddItem(Item.amethystOre.id, 1);
		Click(panel.imgPortalState);
		// Forty of item 260 fill the package.
		Assert.True(world.itemPackage.AddItem(260, 40) > 0);
		Click(panel.imgPortalState);
		// Deactivating would give an amethyst back, so the full package refuses it and the portal
		// stays active.
		Assert.Equal(GlobalStringManager.dict["error_package_full"], ui.uiMessage.txtNotice.text);
		Assert.True(panel.IsActived());
		// Freeing one place lets the deactivation go through: the amethyst comes back and the
		// base's metadata returns to 0.
		world.itemPackage.RemoveItem(260, 1);
		Click(panel.imgPortalState);
		Assert.False(panel.IsActived());
		Assert.Equal(1, world.itemPackage.GetItemCount(Item.amethystOre.id));
		Assert.Equal(0, world.map.GetBlockMetaData(here.x - 1, here.y, here.z));
	}

	// the player turns his view down, dragging a finger down the right of the screen
	static void LookDown()
	{
		// Two drags, each from y 460 down to 60 in nine steps of 50 pixels, held at x 600 and
		// released at the end.
		for (int drag = 0; drag < 2; drag++)
		{
			for (int y = 460; y >= 60; y -= 50)
			{
				Input.SetMouse(new Vector3(600f, y, 0f), true);
				Step();
			}
			Input.SetMouse(new Vector3(600f, 60f, 0f), false);
			Step();
		}
	}

	[Fact]
	public void FromADungeonPortalThePlayerFightsTheBossInItsStageWinsItsRewardAndGoesBackHome()
	{
		Begin();
		world.itemPackage.AddItem(288, 1);
		world.itemPackage.AddItem(Item.amethystOre.id, 1);
		// Level 3 and item 288 meet the Werewolf Den's needs, shown as 1/1 below.
		world.player.skillManager.AddExperience(SkillManager.GetLevelExperience(3));
		Vector3i home = Build(Site());
		Tap(world, home);
		Step();
		Click(panel.imgPortalState);
		Click(panel.btDungeonTab);
		UIPortalEntry werewolfDen = panel.GetFirstPortalEntry();
		Assert.Equal("Werewolf Den", werewolfDen.portalName.text);
		Click(werewolfDen);
		Assert.Equal("1/1", panel.dungeonRequirements[0].txtNum.text);
		Click(panel.imgPortalEnter);
		RunUntil(() => world.isLoaded);

		// the stage, the boss and its bar; the dungeon's crystal is spent
		Assert.True(world.isInBossStage);
		EntityWerewolf werewolf = Assert.IsType<EntityWerewolf>(world.boss);
		Assert.Equal(0, world.itemPackage.GetItemCount(288));
		Assert.True(ui.uiPlaying.ojBossHealth.activeSelf);
		Vector3 start = world.player.pos;
		// he goes up to the boss once it has landed; it attacks him, and it takes one blow a second
		RunUntil(() => werewolf.isGrounded);
		// Puts him three blocks above and two along z from the landed boss, so he drops down
		// beside it.
		world.player.Transport(werewolf.pos + new Vector3(0f, 3f, 2f));
		bool attacks = false;
		// The |= keeps attacks true once the animation has been seen; up to 1800 frames are given.
		RunUntil(() => attacks |= werewolf.animation.IsPlaying("attack"), 1800);
		Assert.True(attacks);
		Assert.InRange(Vector3.Distance(werewolf.pos, world.player.pos), 0f, 3f);
		werewolf.OnDamage(DamageType.Entity, werewolf.maxHealth / 2f);
		// Half of its health gone shows as a half-filled bar.
		Assert.Equal(0.5f, ui.uiPlaying.imgBossHealth.fillAmount);
		// Forty frames pass before the second blow so that it counts.
		Frames(40);
		werewolf.OnDamage(DamageType.Entity, werewolf.maxHealth);
		Assert.True(werewolf.IsDead);
		Assert.False(ui.uiPlaying.ojBossHealth.activeSelf);
		Assert.Equal(GlobalStringManager.dict["kill_boss"], ui.uiMessage.txtNotice.text);
		// its loot, an amethyst for sure: he stays on it, as the body and the night's monsters push him about
		Vector3 loot = werewolf.pos + new Vector3(0f, 1f, 0f);
		// Each frame moves him back onto the loot point until an amethyst is in the package; 300
		// frames at most.
		RunUntil(() => { world.player.Transport(loot); return world.itemPackage.GetItemCount(Item.amethystOre.id) > 0; }, 300);
		Assert.Equal(1, world.itemPackage.GetItemCount(Item.amethystOre.id));

		// no night monster comes once the boss is dead: those left go, as at daybreak, so that none stands in the aim
		foreach (EntityLiving monster in Living.Where(e => e.isDarkMonster))
		{
			// Recycle(true) removes the dark monsters now, so none stands between the camera and
			// the way back.
			monster.Recycle(true);
		}
		// the way back stands under the player: a step back, a look down and a tap on it
		Vector3i way = start + world.centerAxis - new Vector3i(0, 2, 0);
		Assert.Equal(BlockType.PortalBoss, world.map.GetBlockType(way.x, way.y, way.z));
		// A step of 1.5 back along z, then the look down, aim the tap at the block under where he
		// arrived.
		world.player.Transport(start - new Vector3(0f, 0f, 1.5f));
		Frames(20);
		LookDown();
		Tap(world, way);
		Assert.True(panel.gameObject.activeSelf);
		Step();
		Click(panel.GetFirstPortalEntry());
		Click(panel.imgPortalEnter);
		RunUntil(() => world.isLoaded);
		Assert.False(world.isInBossStage);
		Vector3 at = world.player.pos + world.centerAxis;
		Assert.InRange(at.x, home.x - 0.5f, home.x + 1.5f);
		// He is home again, outside the stage, with the home portal still in place.
		Assert.Equal(BlockType.Portal, world.map.GetBlockType(home.x, home.y, home.z));
	}

	[Fact]
	public void ADungeonIsOpenOnlyAtItsLevelWithItsItemsAndOtherwiseRefusedWithTheCodesMessage()
	{
		Begin();
		world.itemPackage.AddItem(288, 1);
		world.itemPackage.AddItem(Item.amethystOre.id, 1);
		Vector3i home = Build(Site());
		Tap(world, home);
		Step();
		Click(panel.imgPortalState);
		Click(panel.btDungeonTab);
		Click(panel.GetFirstPortalEntry());
		Click(panel.imgPortalEnter);
		// Without level 3 the den is refused with its message, and no stage is entered.
		Assert.Equal(GlobalStringManager.dict["error_dungeon_unsatisfied"], ui.uiMessage.txtNotice.text);
		Assert.False(world.isInBossStage);

		PortalInfo werewolfDen = world.portalController.GetPortalList(PortalType.Dungeon)[0];
		world.player.skillManager.AddExperience(SkillManager.GetLevelExperience(3));
		// At level 3 with the item the den is open; removing the item closes it.
		Assert.True(world.portalController.CheckDungeonPortalState(werewolfDen));
		world.itemPackage.RemoveItem(288, 1);
		Assert.False(world.portalController.CheckDungeonPortalState(werewolfDen));
	}

	[Fact]
	public void TheStageIsGeneratedFromItsDungeonsRowItsBiomeItsBossAndItsFactorsAndIsANight()
	{
		// the Vampire Crypt's row with twice the health and half as much damage again
		string data = CopyData();
		string dungeons = System.IO.Path.Combine(data, "Dungeon_Basic.txt");
		// The replacement changes the Vampire Crypt's factors from 1,1 to 2,1.5.
		System.IO.File.WriteAllText(dungeons, System.IO.File.ReadAllText(dungeons).Replace("take its treasure,1,1,1,\nDragon", "take its treasure,2,1.5,1,\nDragon"));
		Begin();
		world.itemPackage.AddItem(288, 3);
		// A null dungeon enters nothing.
		world.EnterBossStage(null, 0);
		Assert.False(world.isInBossStage);

		// Takes index 1 in the dungeon list; two of the three items 288 are spent.
		world.EnterBossStage((DungeonPortalInfo)world.portalController.GetPortalList(PortalType.Dungeon)[1], 1);
		RunUntil(() => world.isLoaded);
		Assert.True(world.isInBossStage);
		Assert.Equal(1, world.itemPackage.GetItemCount(288));
		EntityVampire vampire = Assert.IsType<EntityVampire>(world.boss);
		// Twice and one and a half times the row's base values: 400 × 2 = 800 health and 7 × 1.5 =
		// 10.5 damage.
		Assert.Equal((800, 10.5f), (vampire.maxHealth, vampire.damage));
		Assert.All(world.map.GetChunk(0, 0).biomeList, biome => Assert.Equal(10, biome));
		// Chunk (0, 0) is all biome 10, and air walls stand at x −64 and at y 125.
		Assert.Equal(BlockType.AirWall, world.map.GetBlockType(-64, 60, 0));
		Assert.Equal(BlockType.AirWall, world.map.GetBlockType(0, 125, 0));
		// a dark night, where a bed is refused as in any dungeon
		Assert.True(Block.bedHead.OnHit(null));
		Assert.Equal(GlobalStringManager.dict["error_sleep_dungeon"], ui.uiMessage.txtNotice.text);
	}

	[Fact]
	public void ThePlayerWhoDiesInTheStageIsRevivedAtHome()
	{
		Begin();
		world.EnterBossStage((DungeonPortalInfo)world.portalController.GetPortalList(PortalType.Dungeon)[0], 0);
		RunUntil(() => world.isLoaded);
		Frames(30);
		world.player.OnDamage(DamageType.Entity, 100f, 0);
		Assert.True(ui.uiRevive.gameObject.activeSelf);
		UICamera.Notify(ui.uiRevive.GetComponentsInChildren<UIButton>()[0].gameObject, "OnClick", null);
		// The revive button leads out of the stage and home, with the boss bar gone and the player
		// back at the world spawn.
		RunUntil(() => world.isLoaded && world.player.isGrounded, 600);
		Assert.False(world.isInBossStage);
		Assert.False(ui.uiPlaying.ojBossHealth.activeSelf);
		Assert.False(world.player.IsDead);
		Assert.Equal(world.worldPlayerSpawnPosition.x, world.player.pos.x + world.centerAxis.x, 0.01f);
	}
}
