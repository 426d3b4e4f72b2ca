/*
 * Starts world 0 through GameRun and checks how it loads: the progress and playing screens, the
 * chunk meshes, the saved world file, the block layers and sky light, ore clusters, terrain that
 * depends only on the seed, and a quit when a data file is missing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameRun
{
	[Fact]
	public void StartingAWorldLoadsItsChunksAndShowsThePlayingScreen()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });

		Assert.True(world.isLoaded);
		GameSceneController controller = MonoInstance<GameSceneController>.instance;
		Assert.Equal(1f, controller.progressBar.value);
		Assert.False(controller.uiProgress.activeSelf);
		Assert.True(controller.uiPlaying.gameObject.activeInHierarchy);
		Assert.Equal(64, world.map.GetAllChunks().Count);
		// every visible chunk has at least one child mesh with vertices, so its meshes were built.
		Assert.All(world.map.GetAllVisibleChunks(), chunk => Assert.Contains(chunk.chunkGameObject.GetComponentsInChildren<MeshFilter>(), filter => filter.mesh.vertices.Length > 0));
		Assert.True(world.isBaseCampGenerated);
		// a Shop block in some chunk shows the base camp was placed.
		Assert.Contains(world.map.GetAllChunks(), chunk => chunk.blockIds.Contains((byte)BlockType.Shop));
		Assert.True(File.Exists(Path.Combine(dataPath, "World", "0", "world.dat")));
		Frames(150);
		Assert.True(world.player.isGrounded);
		Assert.False(world.player.IsDead);
	}

	[Fact]
	public void TheWorldHasItsLayersOresAndSkyLight()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });

		var chunks = world.map.GetAllChunks();
		var blocks = chunks.SelectMany(chunk => chunk.blockIds).Select(id => (BlockType)id).ToHashSet();
		// (not dirt: a world whose loaded chunks are all desert, sand mountain or corroded land has none)
		Assert.Subset(blocks, new[] { BlockType.Stone, BlockType.Bedrock }.ToHashSet());
		Assert.Contains(blocks, type => Block.blocks[(int)type] is BlockOre);
		Chunk here = world.map.GetChunk(world.playerInChunkX, world.playerInChunkZ);
		int height = here.GetHeight(8, 8);
		// the block just above the column's height at (8,8) gets full sky light 15, and y 5 below
		// ground gets 0.
		Assert.Equal(15, here.GetSkyLight(8, height + 1, 8));
		Assert.Equal(0, here.GetSkyLight(8, 5, 8));

		// a cluster of ore (one for a count of one) fills the whole diamond of its size around its centre in stone
		int x0 = here.chunkX << 4, z0 = here.chunkZ << 4;
		// i%32 is the x offset, i/32%32 the z offset and i/1024 the height above 2, so the cells
		// fill 32 by 32 columns from y 2 to 45; for example, i 1057 gives (x0+1, 3, z0+1).
		Vector3i[] cells = Enumerable.Range(0, 32 * 32 * 44).Select(i => new Vector3i(x0 + i % 32, 2 + i / 1024, z0 + i / 32 % 32)).ToArray();
		foreach (Vector3i cell in cells)
		{
			world.map.SetBlockType(cell.x, cell.y, cell.z, BlockType.Stone);
		}
		new OreGenerator(BlockType.GoldOre, 5, 40, 1, 100).Decorate(here, new System.Random(1));
		int placed = cells.Count(cell => world.map.GetBlockType(cell.x, cell.y, cell.z) == BlockType.GoldOre);
		// 7, 25 and 63 are the cell counts of full diamonds of radius 1, 2 and 3.
		Assert.Contains(placed, new[] { 7, 25, 63 });
	}

	[Fact]
	public void TheSameSeedGivesTheSameChunkAndAnotherSeedAnother()
	{
		StartWorld(new HostOptions { worldID = 0 });

		Assert.Equal(Generate(7), Generate(7));
		Assert.NotEqual(Generate(7), Generate(8));
	}

	static byte[] Generate(int seed)
	{
		// a fresh map with its own terrain generator, so each call depends only on the seed.
		Map map = new Map(3, 3);
		map.InitializeGridChunks(5, 5);
		TerrainGenerator generator = new TerrainGenerator(map, new BatchProcessor<Chunk>(), new MyTerrainGenMethod(seed));
		generator.GenerateChunkTerrain(map.GetAllChunks());
		generator.Populate(map.GetAllChunks());
		// the block ids of chunk (5,5) after the terrain and the population passes.
		return map.GetChunk(5, 5).blockIds;
	}

	[Fact]
	public void AGameDataFileThatFailsToReadQuitsTheGame()
	{
		// the copied data folder loses Biome_Basic.txt, so reading game data fails before the
		// world loads.
		File.Delete(Path.Combine(CopyData(), "Biome_Basic.txt"));

		World world = StartWorld(new HostOptions { worldID = 0 });

		Assert.True(EngineLoop.quitRequested);
		Assert.False(world.isLoaded);
	}
}
