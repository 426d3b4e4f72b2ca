/*
 * Tests the day-night cycle through GameRun. Setting world.timeTicks past sunset must darken the
 * player's chunk and spawn dark monsters near him. Hitting a bed at night must jump to the next
 * sunrise behind a black mask; by day it must be refused with its message and leave the time
 * unchanged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DayNightTests : GameRun
{
	// the mean light (vertex alpha) of the meshes of the chunk the player stands in
	static double Brightness(World world)
	{
		Chunk chunk = world.map.GetChunk(world.playerInChunkX, world.playerInChunkZ);
		// This averages the alpha of every vertex colour of every mesh under the chunk's object,
		// so a lower mean means a darker chunk.
		return chunk.chunkGameObject.GetComponentsInChildren<MeshFilter>().SelectMany(f => f.mesh.colors32).Average(c => c.a);
	}

	static EntityLiving[] DarkMonsters()
	{
		return Living.Where(e => e.isDarkMonster).ToArray();
	}

	[Fact]
	public void AtNightDarkMonstersSpawnNearThePlayerAndSleepingInABedBringsTheMorning()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		DayNightCycleController cycle = DayNightCycleController.instance;
		GameSceneController scene = GameSceneController.instance;
		Vector3 at = world.player.pos;
		double day = Brightness(world);

		// Sunset plus twilight ticks puts the time at the end of twilight. Dark monsters then have
		// up to 1800 frames to appear.
		world.timeTicks = cycle.sunsetTicks + cycle.twilightTicks;
		RunUntil(() => DarkMonsters().Length > 0, 1800);
		Assert.True(cycle.IsAtNight() && cycle.IsSkyDark());
		double night = Brightness(world);
		Assert.True(night < day);
		Assert.NotEmpty(DarkMonsters());
		Assert.All(DarkMonsters(), m => Assert.True(Mathf.Abs(m.pos.x - at.x) < 64 && Mathf.Abs(m.pos.z - at.z) < 64));

		Assert.True(Block.bedHead.OnHit(null));
		// Sleeping sets the time to the next day's sunrise: sunriseTicks plus one full day of
		// ticks.
		Assert.Equal(cycle.totalTicksPerDay + cycle.sunriseTicks, world.timeTicks);
		Assert.True(scene.blackMask.enabled);
		RunUntil(() => !scene.blackMask.enabled, 1800);
		Assert.False(cycle.IsAtNight());
		Assert.True(Brightness(world) > night);
		Assert.False(scene.blackMask.enabled);
		Assert.True(scene.uiPlaying.gameObject.activeSelf);
	}

	[Fact]
	public void SleepingByDayIsRefusedWithItsMessageAndTheTimeStays()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		int ticks = world.timeTicks;

		Assert.True(Block.bedFeet.OnHit(null));

		Assert.Equal(ticks, world.timeTicks);
		Assert.Equal(GlobalStringManager.dict["error_sleep_day"], GameSceneController.instance.uiMessage.txtNotice.text);
		Assert.False(GameSceneController.instance.blackMask.enabled);
	}
}
