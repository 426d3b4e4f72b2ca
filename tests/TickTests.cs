using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TickTests : GameRun
{
	string At(int x, int y, int z)
	{
		BlockType type = world.map.GetBlockType(x, y, z);
		// the metadata follows the type, so "WaterFlow3" is flowing water with 3; air is written
		// without it.
		return type == BlockType.Air ? "Air" : type.ToString() + world.map.GetBlockMetaData(x, y, z);
	}

	// a tap on the face (dx, dy, dz) of the block at (x, y, z) while holding a block of that type
	void Place(BlockType type, int x, int y, int z, int dx, int dy, int dz)
	{
		world.blockAdder.ChangeCurrentBlockType(type);
		Vector3i c = world.centerAxis;
		// the point lies 0.49 from the block's centre towards the face, just inside it, and is
		// made local by taking centerAxis off; the new block goes to (x + dx, y + dy, z + dz).
		Assert.True(world.blockAdder.AddBlockAt(new Vector3(x - c.x + 0.5f + 0.49f * dx, y - c.y + 0.5f + 0.49f * dy, z - c.z + 0.5f + 0.49f * dz)));
	}

	// the water in the layers y0 .. y0 + height - 1 over the floor at (x0, z0) and the ring around it
	List<string> Water(int x0, int y0, int z0, int height)
	{
		// 13 columns from x0 - 1: the 11 of the floor and one more on each side.
		return (from x in Enumerable.Range(x0 - 1, 13) from y in Enumerable.Range(y0, height) from z in Enumerable.Range(z0 - 1, 13)
			where world.map.GetBlock(x, y, z).IsWater() select $"{x},{y},{z}:{At(x, y, z)}").ToList();
	}

	[Fact]
	public void PlacedWaterFlowsDownSpreadsAndStopsDugOutSandFallsAndLandsWheatAndSaplingGrow()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		Map map = world.map;
		// an 11 x 11 stone floor high in the air, where nothing walks, away from the player
		int f = 112, ax = MathHelper.FastFloor(world.player.pos.x) + world.centerAxis.x + 20, az = MathHelper.FastFloor(world.player.pos.z) + world.centerAxis.z;
		for (int i = 0; i < 121; i++)
		{
			// i % 11 and i / 11 lay the 121 blocks out as 11 x 11, so i = 23 gives (ax + 1, az +
			// 2).
			map.SetBlockType(ax + i % 11, f, az + i / 11, BlockType.Stone);
		}
		// water poured beside the top of a 3 high pillar on the floor, two blocks above the floor
		for (int y = f; y < f + 3; y++) Place(BlockType.Stone, ax + 4, y, az + 5, 0, 1, 0);
		Place(BlockType.WaterStill, ax + 4, f + 3, az + 5, 1, 0, 0);
		// sand on a stone on the floor, then the stone dug away
		Place(BlockType.Stone, ax + 1, f, az + 1, 0, 1, 0);
		Place(BlockType.Sand, ax + 1, f + 1, az + 1, 0, 1, 0);
		// the sand sits at f + 2 on the stone at f + 1; with that stone gone, it falls to the
		// floor.
		world.blockRemover.RemoveBlockAt(ax + 1, f + 1, az + 1);
		Frames(360);

		// the source keeps 5 and so does the water falling from it; on the floor the water loses
		// one a block and reaches 6 blocks out.
		Assert.Equal("WaterStill5 WaterFlow5 WaterFlow5", string.Join(" ", new[] { f + 3, f + 2, f + 1 }.Select(y => At(ax + 5, y, az + 5))));
		Assert.Equal("WaterFlow4", At(ax + 6, f + 3, az + 5));
		Assert.Equal("WaterFlow5 WaterFlow5 WaterFlow4 WaterFlow3 WaterFlow2 WaterFlow1 Air", string.Join(" ", Enumerable.Range(ax + 5, 7).Select(x => At(x, f + 1, az + 5))));
		// layers f - 1 and f stay dry, so nothing leaks through the floor.
		Assert.Empty(Water(ax, f - 1, az, 2));
		List<string> water = Water(ax, f + 1, az, 3);
		// 90 frames more change nothing, which shows the water has stopped.
		Frames(90);
		Assert.Equal(water, Water(ax, f + 1, az, 3));

		Assert.Equal("Air", At(ax + 1, f + 2, az + 1));
		EntityFallObject sand = MonoInstance<FallObjectController>.instance.usingFallObjectBlocks.Single(drop => drop.itemID == (int)BlockType.Sand);
		Assert.True(sand.isGrounded);
		Assert.Equal(f + 1, sand.pos.y + world.centerAxis.y, 3);

		// wheat sown on ploughed dirt and a sapling on dirt, for the ticks of up to 5000 seconds
		Place(BlockType.Dirt, ax + 1, f, az + 9, 0, 1, 0);
		// SetDirtToFarmland takes local coordinates, so centerAxis is taken off.
		world.SetDirtToFarmland(new Vector3i(ax + 1, f + 1, az + 9) - world.centerAxis);
		Place(BlockType.Wheat, ax + 1, f + 1, az + 9, 0, 1, 0);
		Place(BlockType.Dirt, ax + 9, f, az + 1, 0, 1, 0);
		Place(BlockType.Sapling, ax + 9, f + 1, az + 1, 0, 1, 0);
		for (int second = 0; second < 5000 && !(At(ax + 1, f + 2, az + 9) == "Wheat4" && At(ax + 9, f + 2, az + 1) == "Wood0"); second++)
		{
			map.UpdateTick(world);
		}
		Assert.Equal("Wheat4", At(ax + 1, f + 2, az + 9));
		Assert.Equal("Wood0", At(ax + 9, f + 2, az + 1));
	}

	[Fact]
	public void AFedWaterFlowSpreadsOneStepWithOneLessAndOneWithAirUnderItFallsInstead()
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		Map map = world.map;
		int x = 8, y = 120, z = 8;
		map.SetBlockType(x, y - 1, z, BlockType.Stone);
		map.SetBlockType(x, y + 1, z, BlockType.WaterStill);
		map.SetBlockType(x, y, z, BlockType.WaterFlow);
		map.SetBlockMetaData(x, y, z, 3);
		Chunk chunk = map.GetChunk(x >> 4, z >> 4);

		// chunk-local coordinates: x & 15 for x = 8 is 8; y is not split.
		Block.waterFlow.UpdateTick(world, chunk, x & 15, y, z & 15);
		// fed from above, the flow of 3 keeps its level and gives 2 to each side, but nothing
		// reaches two blocks out.
		Assert.Equal("WaterFlow3 WaterFlow2 WaterFlow2 WaterFlow2 WaterFlow2 Air Air", string.Join(" ", At(x, y, z), At(x - 1, y, z), At(x + 1, y, z), At(x, y, z - 1), At(x, y, z + 1), At(x + 2, y, z), At(x + 1, y - 1, z)));

		Block.waterFlow.UpdateTick(world, chunk, (x + 1) & 15, y, z & 15);
		// the neighbour at x + 1 has air below, so it falls and makes 5 there instead of spreading
		// to x + 2.
		Assert.Equal("WaterFlow2 WaterFlow5 Air", string.Join(" ", At(x + 1, y, z), At(x + 1, y - 1, z), At(x + 2, y, z)));
	}
}
