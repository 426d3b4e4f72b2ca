using System;
using LibNbt.Tags;

public class TreeGenerator : DecorationGenerator, ITreeGenerator
{
	private int size;

	private int minHeight;

	private int maxHeight;

	private int countPerChunk;

	private int probabilityPercentage;

	public TreeGenerator(int minHeight, int maxHeight, int count, int probabilityPercentage)
	{
		this.minHeight = minHeight;
		this.maxHeight = maxHeight;
		countPerChunk = count;
		this.probabilityPercentage = probabilityPercentage;
	}

	public override void Decorate(Chunk chunk, Random rand)
	{
		int num = chunk.chunkX * 16 + 8;
		int num2 = chunk.chunkZ * 16 + 8;
		for (int i = 0; i < countPerChunk; i++)
		{
			if (rand.Next(100) >= probabilityPercentage)
			{
				continue;
			}
			int num3 = num + rand.Next(16);
			int num4 = num2 + rand.Next(16);
			int precipitationHeight = MonoInstance<World>.instance.map.GetPrecipitationHeight(num3, num4);
			int num5 = rand.Next(minHeight, maxHeight);
			if (precipitationHeight >= 1 && precipitationHeight < 100)
			{
				BlockType blockType = MonoInstance<World>.instance.map.GetBlockType(num3, precipitationHeight - 1, num4);
				switch (blockType)
				{
				case BlockType.Dirt:
				case BlockType.GrassLand:
					if (CheckValidity(num3, precipitationHeight, num4, num5))
					{
						GenerateTree(num3, precipitationHeight, num4, num5, rand);
					}
					break;
				}
			}
		}
	}

	public bool Generate(int worldX, int worldY, int worldZ)
	{
		Random worldRandom = MonoInstance<World>.instance.worldRandom;
		int num = worldRandom.Next(minHeight, maxHeight);
		if (!CheckValidity(worldX, worldY, worldZ, num))
		{
			return false;
		}
		GenerateTree(worldX, worldY, worldZ, num, worldRandom, true);
		return true;
	}

	private bool CheckValidity(int x, int y, int z, int height)
	{
		for (int i = 0; i < height; i++)
		{
			BlockType blockType = MonoInstance<World>.instance.map.GetBlockType(x, y + i, z);
			if (blockType != BlockType.Air && blockType != BlockType.Sapling)
			{
				return false;
			}
			if (i != height - 1)
			{
				continue;
			}
			int num = 0;
			for (int j = 0; j < Vector3i.Directions.Length - 1; j++)
			{
				blockType = MonoInstance<World>.instance.map.GetBlockType(x + Vector3i.Directions[j].x, y + i + Vector3i.Directions[j].y, z + Vector3i.Directions[j].z);
				if (blockType == BlockType.Air)
				{
					num++;
				}
			}
			if (num < 4)
			{
				return false;
			}
		}
		return true;
	}

	private void GenerateTree(int x, int y, int z, int height, Random rand, bool updateHeight = false)
	{
		for (int i = 0; i < height; i++)
		{
			MonoInstance<World>.instance.map.SetBlockType(x, y + i, z, BlockType.Wood);
		}
		int num = rand.Next(100);
		if (num < 2)
		{
			y += height - 1;
			DracaenaTree(x, y, z, rand, updateHeight);
		}
		else if (num < 8)
		{
			y += height - 1;
			SmallTree(x, y, z, rand, updateHeight);
		}
		else if (num < 15)
		{
			y += height;
			PalmTree(x, y, z, rand, updateHeight);
		}
		else
		{
			y += height - 1;
			OsmanthusTree(x, y, z, rand, updateHeight);
		}
	}

	private void PalmTree(int centerX, int centerY, int centerZ, Random rand, bool updateHeight)
	{
		for (int i = 0; i < 3; i++)
		{
			int num = i;
			for (int j = 0; j < Vector2i.DiagonalDirections.Length; j++)
			{
				int num2 = Vector2i.DiagonalDirections[j].x * num;
				int num3 = Vector2i.DiagonalDirections[j].z * num;
				int num4 = centerX + num2;
				int num5 = centerY + i;
				int num6 = centerZ + num3;
				int num7 = num4 >> 4;
				int chunkZ = num6 >> 4;
				int x = num4 & 0xF;
				int num8 = num5;
				int z = num6 & 0xF;
				Chunk chunk = MonoInstance<World>.instance.map.GetChunk(num7, chunkZ);
				BlockType blockType = chunk.GetBlockType(x, num8, z);
				if (blockType == BlockType.Air)
				{
					chunk.SetBlockType(x, num8, z, BlockType.Leaves);
					if (updateHeight && chunk.maxPrecipitationHeight < num8)
					{
						chunk.maxPrecipitationHeight = num8;
					}
				}
			}
		}
		for (int k = 0; k < 3; k++)
		{
			int num9 = 4 - k;
			for (int l = 0; l < Vector2i.DiagonalDirections.Length; l++)
			{
				int num10 = Vector2i.DiagonalDirections[l].x * num9;
				int num11 = Vector2i.DiagonalDirections[l].z * num9;
				if (num11 < 0)
				{
					num11++;
				}
				else
				{
					num11--;
				}
				int num12 = centerX + num10;
				int num13 = centerY + k;
				int num14 = centerZ + num11;
				int num15 = num12 >> 4;
				int chunkZ2 = num14 >> 4;
				int x2 = num12 & 0xF;
				int num16 = num13;
				int z2 = num14 & 0xF;
				Chunk chunk2 = MonoInstance<World>.instance.map.GetChunk(num15, chunkZ2);
				BlockType blockType2 = chunk2.GetBlockType(x2, num16, z2);
				if (blockType2 == BlockType.Air)
				{
					chunk2.SetBlockType(x2, num16, z2, BlockType.Leaves);
					if (updateHeight && chunk2.maxPrecipitationHeight < num16)
					{
						chunk2.maxPrecipitationHeight = num16;
					}
				}
			}
		}
	}

	private void SmallTree(int centerX, int centerY, int centerZ, Random rand, bool updateHeight)
	{
		for (int i = -1; i < 2; i++)
		{
			int num = 1;
			for (int j = -num; j <= num; j++)
			{
				for (int k = -num; k <= num; k++)
				{
					int num2 = centerX + j;
					int num3 = centerY + i;
					int num4 = centerZ + k;
					int chunkX = num2 >> 4;
					int chunkZ = num4 >> 4;
					int x = num2 & 0xF;
					int num5 = num3;
					int z = num4 & 0xF;
					Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
					BlockType blockType = chunk.GetBlockType(x, num5, z);
					if ((j == -num || k == -num || j == num || k == num) && rand.Next(32) == 0)
					{
						continue;
					}
					if (blockType == BlockType.Air)
					{
						chunk.SetBlockType(x, num5, z, BlockType.Leaves);
						if (updateHeight && chunk.maxPrecipitationHeight < num5)
						{
							chunk.maxPrecipitationHeight = num5;
						}
					}
				}
			}
		}
	}

	private void OsmanthusTree(int centerX, int centerY, int centerZ, Random rand, bool updateHeight)
	{
		for (int i = -1; i < 4; i++)
		{
			int num = 3 - i;
			if (i < 0)
			{
				num = 1;
			}
			for (int j = -num; j <= num; j++)
			{
				for (int k = -num; k <= num; k++)
				{
					int num2 = centerX + j;
					int num3 = centerY + i;
					int num4 = centerZ + k;
					int chunkX = num2 >> 4;
					int chunkZ = num4 >> 4;
					int x = num2 & 0xF;
					int num5 = num3;
					int z = num4 & 0xF;
					Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
					BlockType blockType = chunk.GetBlockType(x, num5, z);
					if ((j == -num || k == -num || j == num || k == num) && rand.Next(16) == 0)
					{
						continue;
					}
					if (blockType == BlockType.Air)
					{
						chunk.SetBlockType(x, num5, z, BlockType.Leaves);
						if (updateHeight && chunk.maxPrecipitationHeight < num5)
						{
							chunk.maxPrecipitationHeight = num5;
						}
					}
				}
			}
		}
	}

	private void DracaenaTree(int centerX, int centerY, int centerZ, Random rand, bool updateHeight)
	{
		for (int i = -1; i < 4; i++)
		{
			int num = i + 2;
			if (i > 2)
			{
				num = rand.Next(1, 3);
			}
			for (int j = -num; j <= num; j++)
			{
				for (int k = -num; k <= num; k++)
				{
					int num2 = centerX + j;
					int num3 = centerY + i;
					int num4 = centerZ + k;
					int chunkX = num2 >> 4;
					int chunkZ = num4 >> 4;
					int x = num2 & 0xF;
					int num5 = num3;
					int z = num4 & 0xF;
					Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
					BlockType blockType = chunk.GetBlockType(x, num5, z);
					if ((j == -num || k == -num || j == num || k == num) && rand.Next(16) == 0)
					{
						continue;
					}
					if (blockType == BlockType.Air)
					{
						chunk.SetBlockType(x, num5, z, BlockType.Leaves);
						if (updateHeight && chunk.maxPrecipitationHeight < num5)
						{
							chunk.maxPrecipitationHeight = num5;
						}
					}
				}
			}
		}
	}
}
