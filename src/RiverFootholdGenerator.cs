/*
 * Places a shop block and a lily-pad foothold near a player position and records each chunk it
 * changes. BaseCampGenerator owns one ShopGenerator and one RiverFootholdGenerator over the same
 * Map, plus a System.Random built from the seed. Because of that seed, the same seed and call
 * sequence give the same shop offsets and metadata.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public class BaseCampGenerator
{
	public System.Collections.Generic.List<Chunk> populatedChunks;

	[NotNull] private readonly ShopGenerator shopGenerator;
	[NotNull] private readonly RiverFootholdGenerator riverFootholdGenerator;

	private System.Random random;

	public BaseCampGenerator(Map worldData, int seed)
	{
		populatedChunks = new System.Collections.Generic.List<Chunk>();
		random = new System.Random(seed);
		shopGenerator = new ShopGenerator(worldData);
		riverFootholdGenerator = new RiverFootholdGenerator(worldData);
	}

	public void GenerateBuildings(Vector3 playerPos)
	{
		var playerVec = (Vector3i) playerPos;
		// Next(-8, 8) yields -8..7. Adding Mathf.Sign*5 pushes the value away from zero (Sign of 0
		// is 1): -3 becomes -8 and 0 becomes 5. The shop is therefore 5 to 13 blocks from the
		// player on each axis.
		int offsetX = random.Next(-8, 8);
		int offsetZ = random.Next(-8, 8);
		offsetX += (int) Mathf.Sign(offsetX) * 5;
		offsetZ += (int) Mathf.Sign(offsetZ) * 5;
		// The metadata value passed to the shop lies in 0..4.
		Chunk c = shopGenerator.GenerateBuilding(playerVec.x + offsetX, playerVec.y, playerVec.z + offsetZ, random.Next(0, 5));
		if (c != null && !populatedChunks.Contains(c))
			populatedChunks.Add(c);

		// The foothold is tried at the player's own column; its metaData argument is not read.
		c = riverFootholdGenerator.GenerateBuilding(playerVec.x, playerVec.y, playerVec.z, 0);
		if (c != null && !populatedChunks.Contains(c))
			populatedChunks.Add(c);
	}
}

public class RiverFootholdGenerator : IBaseCampGenerator
{
	[NotNull] private readonly Map map;

	public RiverFootholdGenerator([NotNull] Map worldData)
	{
		map = worldData;
	}

	public Chunk GenerateBuilding(int blockX, int blockY, int blockZ, int metaData)
	{
		// The shift floors toward negative infinity and the mask gives the 0..15 offset. For
		// example, blockX=-3 gives chunk -1 and local 13.
		int chunkWorldCoorX = blockX >> 4;
		int chunkWorldCoorZ = blockZ >> 4;
		int chunkStartX = blockX & 15;
		int chunkStartZ = blockZ & 15;

		Chunk c = map.GetChunk(chunkWorldCoorX, chunkWorldCoorZ);

		// Scans downward from blockY to y=4. It gives up at the first colliding block, or stops at
		// the first water block.
		for (int y = blockY; y > 3; y--)
		{
			Block block = c.GetBlock(chunkStartX, y, chunkStartZ);
			if (block.blockProperty.isCollideWithEntity)
				return null;
			if (block.type == BlockType.Water)
			{
				const int r = 2;
				// Puts a lily pad one block above every water cell in the 5x5 square around the
				// column at that water level.
				for (int i = -r; i < r + 1; i++)
					for (int j = -r; j < r + 1; j++)
					{
						if (c.GetBlockType(chunkStartX + i, y, chunkStartZ + j) == BlockType.Water)
						{
							c.SetBlockType(chunkStartX + i, y + 1, chunkStartZ + j, BlockType.WaterLilyPad);
						}
					}
				return c;
			}
				
		}
		return null;
	}
}

public class ShopGenerator : IBaseCampGenerator
{
	[NotNull] private readonly Map map;

	public ShopGenerator([NotNull] Map worldData)
	{
		map = worldData;
	}

	public Chunk GenerateBuilding(int blockX, int blockY, int blockZ, int metaData)
	{
		int chunkWorldCoorX = blockX >> 4;
		int chunkWorldCoorZ = blockZ >> 4;
		int chunkStartX = blockX & 15;
		int chunkStartZ = blockZ & 15;

		Chunk c = map.GetChunk(chunkWorldCoorX, chunkWorldCoorZ);
		// The shop goes one block above the height the chunk reports for the column.
		int chunkStartY = c.GetHeight(chunkStartX, chunkStartZ);

		c.SetBlockType(chunkStartX, chunkStartY + 1, chunkStartZ, BlockType.Shop);
		c.SetBlockMetaData(chunkStartX, chunkStartY + 1, chunkStartZ, metaData);
        // Water under the shop becomes sand so the shop rests on a solid block.
        if (c.GetBlockType(chunkStartX, chunkStartY, chunkStartZ) == BlockType.Water)
            c.SetBlockType(chunkStartX, chunkStartY, chunkStartZ, BlockType.Sand);
		return c;
	}
}
