/*
 * Each random update passes one roll of Next(4) in four. The block above must not be solid, water
 * or lava. The four side neighbours are then scanned at the same level, one below and one above,
 * and the first grassland found turns this dirt into grassland.
 */
using UnityEngine;

// Dirt open to the sky turns back into grassland, now and then, when grassland lies next to it.
public class BlockDirt : Block
{
	const int GRASS_SPREAD_PROBABILITY = 4;

	public BlockDirt(BlockType type, DiggingType material) : base(type, material) { }

	public override bool NeedRandomUpdate()
	{
		return true;
	}

	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
	{
		// Keeping y between 1 and 126 keeps y-1 and y+1 inside the column.
		if (y < 1 || y >= 127 || world.worldRandom.Next(GRASS_SPREAD_PROBABILITY) != 0)
		{
			return;
		}
		Block upBlock = chunk.GetBlock(x, y + 1, z);
		if (upBlock.IsSolid() || upBlock.IsWater() || upBlock.IsLava())
		{
			return;
		}
		// Shifting the chunk index by the size bits turns chunk-local x and z into the world
		// coordinates the map lookups need.
		Vector3i blockPos = new Vector3i((chunk.chunkX << Chunk.SIZE_X_BITS) + x, y, (chunk.chunkZ << Chunk.SIZE_Z_BITS) + z);
		for (int i = 0; i < directions.Length; i++)
		{
			for (int dy = -1; dy <= 1; dy++)
			{
				Vector3i pos = blockPos + directions[i] + new Vector3i(0, dy, 0);
				if (world.map.IsBlockExist(pos.x, pos.y, pos.z) && world.map.GetBlockType(pos.x, pos.y, pos.z) == BlockType.GrassLand)
				{
					chunk.SetBlockType(x, y, z, BlockType.GrassLand);
					chunk.markedUpdate = true;
					return;
				}
			}
		}
	}
}
