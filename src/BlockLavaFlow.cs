using UnityEngine;

// Flowing lava: its meta data is how much lava it holds (1 to maxDecay). Fed by lava above it, a source beside
// it or fuller flowing lava beside it, it spreads on; unfed, it dries up one step a tick.
public class BlockLavaFlow : BlockLavaStill
{
	public BlockLavaFlow(BlockType type) : base(type) { }

	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
	{
		Vector3i blockPos = new Vector3i((chunk.chunkX << Chunk.SIZE_X_BITS) + x, y, (chunk.chunkZ << Chunk.SIZE_Z_BITS) + z);
		int metaData = chunk.GetBlockMetaData(x, y, z);
		// Fed lava spreads at its own amount. Unfed lava loses one step.
		if (IsFed(world.map, blockPos, metaData))
		{
			Spread(world, blockPos, metaData);
			return;
		}
		// Unfed 3 goes 3→2→1→air over three ticks.
		if (metaData <= 1)
		{
			chunk.SetBlockType(x, y, z, BlockType.Air);
			chunk.SetBlockMetaData(x, y, z, 0);
		}
		else
		{
			chunk.SetBlockMetaData(x, y, z, metaData - 1);
		}
		chunk.markedUpdate = true;
	}

	private bool IsFed(Map map, Vector3i blockPos, int metaData)
	{
		// Lava above feeds it whatever its amount.
		if (map.IsBlockExist(blockPos.x, blockPos.y + 1, blockPos.z) && map.GetBlock(blockPos.x, blockPos.y + 1, blockPos.z).IsLava())
		{
			return true;
		}
		for (int i = 0; i < directions.Length; i++)
		{
			Vector3i pos = blockPos + directions[i];
			if (!map.IsBlockExist(pos.x, pos.y, pos.z))
			{
				continue;
			}
			BlockType type = map.GetBlockType(pos.x, pos.y, pos.z);
			// Only a fuller flow feeds, so two flows of equal amount cannot keep each other alive.
			if (type == BlockType.LavaStill || (type == BlockType.LavaFlow && map.GetBlockMetaData(pos.x, pos.y, pos.z) > metaData))
			{
				return true;
			}
		}
		return false;
	}

	// as BlockWaterFlow.GetFlowDirection: straight down under lava, else weighted by the neighbours' amounts
	public Vector3 GetFlowDirection(Map map, int worldX, int worldY, int worldZ)
	{
		if (map.IsBlockExist(worldX, worldY + 1, worldZ) && map.GetBlock(worldX, worldY + 1, worldZ).IsLava())
		{
			return new Vector3(0f, -1f, 0f);
		}
		int metaData = map.GetBlockMetaData(worldX, worldY, worldZ);
		Vector3 flow = Vector3.zero;
		for (int i = 0; i < directions.Length; i++)
		{
			Vector3i pos = new Vector3i(worldX, worldY, worldZ) + directions[i];
			if (map.IsBlockExist(pos.x, pos.y, pos.z) && map.GetBlock(pos.x, pos.y, pos.z).IsLava())
			{
				// A neighbour at x+ holding 4 beside this 2 adds (2,0,0). If nothing adds up, the
				// flow stays zero after Normalize.
				int decayDiff = map.GetBlockMetaData(pos.x, pos.y, pos.z) - metaData;
				flow += new Vector3(directions[i].x * decayDiff, 0f, directions[i].z * decayDiff);
			}
		}
		flow.Normalize();
		return flow;
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddLavaFlow(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
	}
}
