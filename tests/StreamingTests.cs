/*
 * Checks that the rect of loaded chunks follows the player, that changed chunks leaving it are
 * saved and read back, that a jump keeps the chunks both rects share and fills the rest, and that
 * a chest's content survives moving and a restart. WalkTo moves the player at most one block a
 * frame through Transport, two blocks above the ground height, then runs 60 frames so loading and
 * meshing can finish.
 */
using UnityEngine;
using Xunit;

public class StreamingTests : GameRun
{
	//Moves the player a block a frame along x, onto the ground, as walking would
	static void WalkTo(World world, float x)
	{
		// Stops within half a block of the target; from 8.5 to 136.5 that is 128 steps of one
		// block.
		while (Mathf.Abs(world.player.pos.x - x) > 0.5f)
		{
			Vector3 pos = world.player.pos;
			pos.x += Mathf.Clamp(x - pos.x, -1f, 1f);
			pos.y = world.map.GetHeight(MathHelper.FastFloor(pos.x), MathHelper.FastFloor(pos.z)) + 2;
			world.player.Transport(pos);
			Step();
		}
		Frames(60);
		RunUntil(() => true);
	}

	[Fact]
	public void TheChunkRectFollowsTheWalkingPlayerAndADugChunkIsSavedAndReadBack()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		Map map = world.map;
		int y = map.GetHeight(5, 5);
		Assert.NotEqual(BlockType.Air, map.GetBlockType(5, y, 5));
		world.blockRemover.RemoveBlockAt(5, y, 5, false);

		// 136.5 is the middle of chunk 8; the rect then starts 4 chunks lower, at 4, so chunk (0,
		// 0) is unloaded and saved.
		WalkTo(world, 8 * 16 + 8.5f);
		Assert.Equal(8, world.playerInChunkX);
		Assert.Equal(4, map.chunkRectMinX);
		Assert.Null(map.GetChunk(0, 0));
		Chunk under = map.GetChunk(8, 0);
		Assert.True(under.GetHeight(8, 8) > 0);
		Assert.True(under.chunkGameObject.hasConvertToUnityMesh);
		// Chunk 8 starts at world x 8 × 16 = 128.
		Assert.Equal(new Vector3(128, 0, 0), under.chunkGameObject.transform.position);
		Assert.True(MonoInstance<ChunkProvider>.instance.IsChunkSaved(0, 0));

		WalkTo(world, 8.5f);
		// Back in chunk 0 the rect starts at -4, and the dug block is read back as air.
		Assert.Equal(-4, map.chunkRectMinX);
		Assert.Equal(BlockType.Air, map.GetBlockType(5, y, 5));
	}

	[Fact]
	public void AJumpAcrossChunksKeepsTheOverlapAndFillsTheRestOfTheRect()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		Map map = world.map;
		Chunk kept = map.GetChunk(1, -2);

		// Jumps to the middle of chunk (2, -3); the rect then starts at (-2, -7), and chunk (1,
		// -2) lies in both rects, so the same object is kept.
		Vector3 to = new Vector3(2 * 16 + 8.5f, 0, -3 * 16 + 8.5f);
		to.y = map.GetHeight(2 * 16 + 8, -3 * 16 + 8) + 2;
		world.player.Transport(to);
		Frames(60);
		RunUntil(() => true);

		Assert.Equal(-2, map.chunkRectMinX);
		Assert.Equal(-7, map.chunkRectMinZ);
		Assert.Same(kept, map.GetChunk(1, -2));
		// Every slot of the rect must hold the chunk at the matching coordinates.
		for (int x = 0; x < map.chunkRectWidthX; x++)
		{
			for (int z = 0; z < map.chunkRectWidthZ; z++)
			{
				Chunk chunk = map.GetRectLocalChunk(x, z);
				Assert.Equal((map.chunkRectMinX + x, map.chunkRectMinZ + z), (chunk.chunkX, chunk.chunkZ));
			}
		}
		// Chunk (4, -6) was not in the first rect, so it has to be generated and meshed.
		Assert.True(map.GetChunk(4, -6).GetHeight(8, 8) > 0);
		Assert.True(map.GetChunk(4, -6).chunkGameObject.hasConvertToUnityMesh);
	}

	[Fact]
	public void AChestKeepsItsContentWhenTheRectMovesOnWithItsChangedChunkStillLoadedAndItIsSavedWithIt()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		// high in the air, out of the animals' way
		Vector3i at = new Vector3i(5, 111, 5);
		// Stone at 110 with air above it, so the tap on its top face at 110.99 puts the chest at
		// 111.
		world.map.SetBlockType(5, 110, 5, BlockType.Stone);
		world.map.SetBlockType(5, 111, 5, BlockType.Air);
		world.blockAdder.ChangeCurrentBlockType(BlockType.Chest);
		Assert.True(world.blockAdder.AddBlockAt(new Vector3(5.5f, 110.99f, 5.5f)));
		world.chestPackageController.GetPackage(at).AddItem(5, 7);

		// 24.5 is in chunk 1, so the rect starts at -3 and the chest's chunk stays loaded.
		WalkTo(world, 16 + 8.5f);
		Assert.Equal(7, world.chestPackageController.GetPackage(at)?.GetItemCount(5));
		// Digs a block in chunk 0, so that chunk is changed when BackToTitle saves.
		world.blockRemover.RemoveBlockAt(2, world.map.GetHeight(2, 2), 2, false);
		GameSceneController.instance.BackToTitle();
		Host.Run(-1);

		world = StartWorld(new HostOptions { worldID = 0 });
		Assert.Equal(7, world.chestPackageController.GetPackage(at)?.GetItemCount(5));
	}
}
