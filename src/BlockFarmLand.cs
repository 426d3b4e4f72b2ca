using UnityEngine;

// Ploughed soil: its meta data is 1 while water lies within WATER_RANGE blocks (wet farmland, which crops grow
// faster on and which shows its wet top), else 0. Dug, it gives dirt.
public class BlockFarmLand : Block
{
	const int WATER_RANGE = 4;

	public BlockFarmLand(BlockType type, DiggingType material) : base(type, material) { }

	public override bool NeedUpdate()
	{
		return true;
	}

	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
	{
		// Wet is 1 and dry is 0, worked out from the world position.
		int wet = IsNearWater(world.map, (chunk.chunkX << Chunk.SIZE_X_BITS) + x, y, (chunk.chunkZ << Chunk.SIZE_Z_BITS) + z) ? 1 : 0;
		// Written and marked only on a change, so a steady state triggers no rebuild.
		if (chunk.GetBlockMetaData(x, y, z) != wet)
		{
			chunk.SetBlockMetaData(x, y, z, wet);
			chunk.markedUpdate = true;
		}
	}

	private static bool IsNearWater(Map map, int worldX, int worldY, int worldZ)
	{
		// WATER_RANGE 4 scans a 9x9 area at its own level and one above: at most 162 blocks.
		for (int dx = -WATER_RANGE; dx <= WATER_RANGE; dx++)
		{
			for (int dz = -WATER_RANGE; dz <= WATER_RANGE; dz++)
			{
				for (int dy = 0; dy <= 1; dy++)
				{
					if (map.IsBlockExist(worldX + dx, worldY + dy, worldZ + dz) && map.GetBlock(worldX + dx, worldY + dy, worldZ + dz).IsWater())
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public override int GetDropItem(int metaData)
	{
		// Dug, it gives dirt whatever its meta data.
		return Block.dirt.blockID;
	}
}
