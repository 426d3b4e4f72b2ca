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
		int num = chunk.chunkX * 16 + 1;
		int num2 = chunk.chunkZ * 16 + 1;
		for (int i = 0; i < countPerChunk; i++)
		{
			if (rand.Next(100) >= probabilityPercentage)
			{
				continue;
			}
			int num3 = num + rand.Next(30);
			int num4 = num2 + rand.Next(30);
			int precipitationHeight = MonoInstance<World>.instance.map.GetPrecipitationHeight(num3, num4);
			if (precipitationHeight >= 1 && precipitationHeight < 100)
			{
				BlockType blockType = MonoInstance<World>.instance.map.GetBlockType(num3, precipitationHeight - 1, num4);
				if (blockType == BlockType.Water)
				{
					BlockType blockType2 = MonoInstance<World>.instance.map.GetBlockType(num3, precipitationHeight, num4);
					if (blockType2 == BlockType.Air)
					{
						MonoInstance<World>.instance.map.SetBlockType(num3, precipitationHeight, num4, (BlockType)plantBlockID);
					}
				}
			}
		}
	}
}
