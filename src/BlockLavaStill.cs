using UnityEngine;

// A lava source. Lava spreads as water does (BlockWaterStill): down with the full amount maxDecay, else to the
// four sides with one less, burning away what is not solid; water it reaches turns to stone.
public class BlockLavaStill : Block
{
	/// <summary>
	/// With 5, the sideways amounts go 4,3,2,1 and 1 spreads no further: four blocks out on flat
	/// ground.
	/// </summary>
	public int maxDecay = 5;

	public BlockLavaStill(BlockType type) : base(type) { }

	public override void OnBlockAdd(World world, int worldX, int worldY, int worldZ)
	{
		world.map.SetBlockMetaData(worldX, worldY, worldZ, maxDecay);
	}

	public override bool NeedUpdate()
	{
		return true;
	}

	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
	{
		Spread(world, new Vector3i((chunk.chunkX << Chunk.SIZE_X_BITS) + x, y, (chunk.chunkZ << Chunk.SIZE_Z_BITS) + z), maxDecay);
	}

	protected void Spread(World world, Vector3i blockPos, int metaData)
	{
		// Down comes first, at the full amount; lava that can go down does not spread sideways.
		// Below 2 it only goes down.
		if (FlowTo(world, blockPos + Vector3i.Down, maxDecay) || metaData < 2)
		{
			return;
		}
		for (int i = 0; i < directions.Length; i++)
		{
			FlowTo(world, blockPos + directions[i], metaData - 1);
		}
	}

	// false when the lava cannot go there (solid, lava source, the edge of the map)
	private bool FlowTo(World world, Vector3i pos, int metaData)
	{
		Map map = world.map;
		if (!map.IsBlockExist(pos.x, pos.y, pos.z))
		{
			return false;
		}
		Block block = map.GetBlock(pos.x, pos.y, pos.z);
		if (block.IsWater())
		{
			// Water becomes stone, and that counts as flowed.
			map.SetBlockType(pos.x, pos.y, pos.z, BlockType.Stone);
		}
		else if (block.type == BlockType.LavaFlow)
		{
			// An equal or fuller flow is left as it is but counts as flowed, so the lava above it
			// does not spread sideways.
			if (map.GetBlockMetaData(pos.x, pos.y, pos.z) >= metaData)
			{
				return true;
			}
			map.SetBlockMetaData(pos.x, pos.y, pos.z, metaData);
		}
		else if (block.type == BlockType.LavaStill || block.IsSolid() || block.type == BlockType.Glass || block.blockProperty.isCollideWithEntity)
		{
			return false;
		}
		else
		{
			// The block in the way is removed before the lava takes its place.
			world.blockRemover.RemoveBlockAt(pos.x, pos.y, pos.z, false);
			map.SetBlockType(pos.x, pos.y, pos.z, BlockType.LavaFlow);
			map.SetBlockMetaData(pos.x, pos.y, pos.z, metaData);
		}
		map.GetChunk(pos.x >> Chunk.SIZE_X_BITS, pos.z >> Chunk.SIZE_Z_BITS).markedUpdate = true;
		return true;
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddLavaStill(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
	}

	public override int GetDropItem(int metaData)
	{
		return -1;
	}
}
