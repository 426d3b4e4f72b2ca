/*
 * Scatters one plant block on water surfaces during chunk decoration. Each of countPerChunk
 * attempts passes with a probabilityPercentage chance, picks a column 1 to 30 blocks in from the
 * chunk's corner, and places the block given by plantBlockID when the surface block is Water with
 * Air above it.
 */
using System;
using LibNbt.Tags;

public class WaterPlantGenerator : DecorationGenerator
{
	private int plantBlockID;

	private int countPerChunk;

	private int probabilityPercentage;

	public WaterPlantGenerator(int id, int count, int probabilityPercentage)
	{
		plantBlockID = id;
		countPerChunk = count;
		this.probabilityPercentage = probabilityPercentage;
	}

	public override void Decorate(Chunk chunk, Random rand)
	{
		int blockX = chunk.chunkX * Chunk.SIZE_X + 1;
		int blockZ = chunk.chunkZ * Chunk.SIZE_Z + 1;
		for (int i = 0; i < countPerChunk; i++)
		{
			if (rand.Next(100) >= probabilityPercentage)
			{
				continue;
			}
			int posX = blockX + rand.Next(30);
			int posZ = blockZ + rand.Next(30);
			int precipitationHeight = MonoInstance<World>.instance.map.GetPrecipitationHeight(posX, posZ);
			// The surface height must be between 1 and 99, matching the range TreeGenerator
			// accepts.
			if (precipitationHeight >= 1 && precipitationHeight < 100)
			{
				BlockType blockType = MonoInstance<World>.instance.map.GetBlockType(posX, precipitationHeight - 1, posZ);
				if (blockType == BlockType.Water)
				{
					BlockType upBlockType = MonoInstance<World>.instance.map.GetBlockType(posX, precipitationHeight, posZ);
					if (upBlockType == BlockType.Air)
					{
						// The stored integer id is cast straight to BlockType, so it must match a
						// BlockType value.
						MonoInstance<World>.instance.map.SetBlockType(posX, precipitationHeight, posZ, (BlockType)plantBlockID);
					}
				}
			}
		}
	}
}
