using System.Collections.Generic;
using UnityEngine;

public class LightProcessor
{
	private readonly IBatchProcessor<Chunk> m_BatchProcessor;

	private readonly Map map;

	public byte[] shadesOfLight;

	public int numberOfLightShades = 16;

	private bool isSetChunkLightDirt;

	private List<Vector3i> referedBlockList = new List<Vector3i>();

	public LightProcessor(IBatchProcessor<Chunk> batchProcessor, Map worldData)
	{
		m_BatchProcessor = batchProcessor;
		map = worldData;
		SetShadesOfLight(numberOfLightShades);
	}

	private void SetShadesOfLight(int numberOfShadesOfLight)
	{
		shadesOfLight = new byte[numberOfShadesOfLight];
		for (int i = 0; i < numberOfShadesOfLight; i++)
		{
			shadesOfLight[i] = (byte)(numberOfShadesOfLight - i - 1);
		}
		numberOfLightShades = numberOfShadesOfLight;
	}

	private void FixHeightMap(Chunk chunk)
	{
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int num = i << 11;
			num--;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				num++;
				bool flag = false;
				int num2 = (i << 4) | j;
				for (int num3 = map.maxHeight - 1; num3 >= 0; num3--)
				{
					int num4 = num | (num3 << 4);
					BlockType blockType = (BlockType)chunk.blockIds[num4];
					if (!flag && blockType != 0 && blockType != BlockType.AirWall)
					{
						chunk.precipitationHeightMap[num2] = num3 + 1;
						if (chunk.maxPrecipitationHeight < num3)
						{
							chunk.maxPrecipitationHeight = num3;
						}
						flag = true;
					}
					if (Block.blocks[(int)blockType].blockProperty.renderAsNormalBlock || blockType == BlockType.Water)
					{
						chunk.heightMap[num2] = num3;
						break;
					}
				}
			}
		}
	}

	private void FixChunksHeightmap(List<Chunk> chunks)
	{
		for (int i = 0; i < chunks.Count; i++)
		{
			FixHeightMap(chunks[i]);
		}
	}

	public void LightChunks(List<Chunk> chunks)
	{
		FixChunksHeightmap(chunks);
		for (int i = 0; i < chunks.Count; i++)
		{
			System.Array.Clear(chunks[i].lights, 0, chunks[i].lights.Length);
		}
		if (World.isUseMultiThread)
		{
			m_BatchProcessor.Process(chunks, LightChunk, false);
			return;
		}
		for (int j = 0; j < chunks.Count; j++)
		{
			LightChunk(chunks[j]);
		}
	}

	public void GenLight(Chunk chunk)
	{
		FixHeightMap(chunk);
		LightChunk(chunk);
	}

	public void SpreadExtBoundarySkyLight(List<Chunk> chunks)
	{
		for (int i = 0; i < chunks.Count; i++)
		{
			SpreadExtBoundarySkyLight(chunks[i]);
		}
	}

	public void SpreadExtBoundarySkyLight(Chunk chunk)
	{
		LightNeighborInHeight(chunk, 0, 0);
		LightNeighborInHeight(chunk, 15, 0);
		LightNeighborInHeight(chunk, 0, 15);
		LightNeighborInHeight(chunk, 15, 15);
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			LightNeighborInHeight(chunk, i, 0);
			LightNeighborInHeight(chunk, i, 15);
		}
		for (int j = 0; j < map.chunkBlockCountZ; j++)
		{
			LightNeighborInHeight(chunk, 0, j);
			LightNeighborInHeight(chunk, 15, j);
		}
	}

	private void LightChunk(Chunk chunk)
	{
		SetSkyLightInChunk(chunk);
		SetBlockLightInChunk(chunk);
		int num = chunk.chunkX << 4;
		int num2 = chunk.chunkZ << 4;
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int num3 = i << 11;
			num3--;
			int num4 = num + i;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				num3++;
				int num5 = num2 + j;
				LightNeighborHeightInChunk(chunk, i, j);
				for (int k = 0; k < 127; k++)
				{
					int num6 = num3 | (k << 4);
					BlockType blockType = (BlockType)chunk.blockIds[num6];
					if (blockType == BlockType.Torch || blockType == BlockType.Fire)
					{
						SpreadBlockLightAround(num4, k, num5, 1);
					}
					else if (blockType == BlockType.LightFlower)
					{
						SpreadBlockLightAround(num4, k, num5, 5);
					}
				}
			}
		}
	}

	private void SetBlockLightInChunk(Chunk chunk)
	{
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int num = i << 11;
			num--;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				num++;
				for (int num2 = map.maxHeight + 1; num2 >= 0; num2--)
				{
					if (num2 > chunk.heightMap[i * 16 + j] + 1)
					{
						continue;
					}
					int num3 = num | (num2 << 4);
					switch ((BlockType)chunk.blockIds[num3])
					{
					case BlockType.Torch:
					case BlockType.Fire:
					{
						byte b = chunk.lights[num3];
						byte b2 = shadesOfLight[0];
						b &= 15;
						b2 <<= 4;
						b |= b2;
						chunk.lights[num3] = b;
						break;
					}
					case BlockType.LightFlower:
					{
						byte b = chunk.lights[num3];
						byte b2 = shadesOfLight[4];
						b &= 15;
						b2 <<= 4;
						b |= b2;
						chunk.lights[num3] = b;
						break;
					}
					}
				}
			}
		}
	}

	private void SetSkyLightInChunk(Chunk chunk)
	{
		byte b = shadesOfLight[0];
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int num = i << 11;
			num--;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				num++;
				int num2 = map.maxHeight - 1;
				byte b2 = 0;
				bool flag = false;
				bool flag2 = true;
				while (num2 >= 0)
				{
					int num3 = num | (num2 << 4);
					if (num2 > chunk.precipitationHeightMap[i * 16 + j] - 1)
					{
						byte b3 = chunk.lights[num3];
						b3 &= 0xF0;
						b3 |= b;
						chunk.lights[num3] = b3;
						num2--;
						continue;
					}
					BlockType blockProperty = (BlockType)chunk.blockIds[num3];
					if (flag2 && !Block.IsSolid(blockProperty))
					{
						if (blockProperty == BlockType.Water)
						{
							flag = true;
						}
						if (flag && b2 < numberOfLightShades - 2)
						{
							b2 += 2;
						}
						else if (flag)
						{
							b2 = (byte)(numberOfLightShades - 1);
						}
						byte b3 = chunk.lights[num3];
						b3 &= 0xF0;
						b3 |= (byte)(b - b2);
						chunk.lights[num3] = b3;
					}
					else
					{
						flag2 = false;
					}
					num2--;
				}
			}
		}
	}

	private int GetHeight(int xWorld, int zWorld)
	{
		if (!map.IsBlockExist(xWorld, 0, zWorld))
		{
			return 0;
		}
		Chunk chunk = map.GetChunk(xWorld >> 4, zWorld >> 4);
		return chunk.GetHeight(xWorld & 0xF, zWorld & 0xF);
	}

	private int GetHeightInChunk(Chunk chunk, int x, int z)
	{
		if (x < 0 || x >= map.chunkBlockCountX || z < 0 || z >= map.chunkBlockCountZ)
		{
			return 0;
		}
		return chunk.GetHeight(x, z);
	}

	private void LightNeighborHeightInChunk(Chunk chunk, int x, int z)
	{
		int height = chunk.GetHeight(x, z);
		int heightInChunk = GetHeightInChunk(chunk, x - 1, z);
		int heightInChunk2 = GetHeightInChunk(chunk, x + 1, z);
		int heightInChunk3 = GetHeightInChunk(chunk, x, z - 1);
		int heightInChunk4 = GetHeightInChunk(chunk, x, z + 1);
		int num = heightInChunk;
		if (num < heightInChunk2)
		{
			num = heightInChunk2;
		}
		if (num < heightInChunk3)
		{
			num = heightInChunk3;
		}
		if (num < heightInChunk4)
		{
			num = heightInChunk4;
		}
		if (height >= num)
		{
			return;
		}
		for (int i = height + 1; i <= num; i++)
		{
			SpreadSkyLightAroundInChunk(chunk, x, i, z, 1);
		}
	}

	private void LightNeighborHeight(int xWorld, int zWorld)
	{
		int height = GetHeight(xWorld, zWorld);
		int height2 = GetHeight(xWorld - 1, zWorld);
		int height3 = GetHeight(xWorld + 1, zWorld);
		int height4 = GetHeight(xWorld, zWorld - 1);
		int height5 = GetHeight(xWorld, zWorld + 1);
		int num = height2;
		if (num < height3)
		{
			num = height3;
		}
		if (num < height4)
		{
			num = height4;
		}
		if (num < height5)
		{
			num = height5;
		}
		if (height >= num)
		{
			return;
		}
		for (int i = height + 1; i <= num; i++)
		{
			SpreadSkyLightAround(xWorld, i, zWorld, 1);
		}
	}

	private void LightNeighborInHeight(Chunk chunk, int localX, int localZ)
	{
		int num = (chunk.chunkX << 4) + localX;
		int num2 = (chunk.chunkZ << 4) + localZ;
		int num3 = chunk.precipitationHeightMap[localX * 16 + localZ] - 1;
		if (num3 < 0)
		{
			num3 = 0;
		}
		int height = GetHeight(num - 1, num2);
		int height2 = GetHeight(num + 1, num2);
		int height3 = GetHeight(num, num2 - 1);
		int height4 = GetHeight(num, num2 + 1);
		int num4 = height;
		if (num4 < height2)
		{
			num4 = height2;
		}
		if (num4 < height3)
		{
			num4 = height3;
		}
		if (num4 < height4)
		{
			num4 = height4;
		}
		for (int i = num3 + 1; i <= num4; i++)
		{
			int num5 = numberOfLightShades - chunk.GetSkyLight(localX, i, localZ);
			if (num5 < numberOfLightShades)
			{
				SpreadSkyLightAround(num, i, num2, num5);
			}
		}
	}

	private void SpreadSkyLightAroundInChunk(Chunk chunk, int x, int y, int z, int lightIndex)
	{
		SpreadSkyLightRecursiveInChunk(chunk, x - 1, y, z, lightIndex);
		SpreadSkyLightRecursiveInChunk(chunk, x + 1, y, z, lightIndex);
		SpreadSkyLightRecursiveInChunk(chunk, x, y, z + 1, lightIndex);
		SpreadSkyLightRecursiveInChunk(chunk, x, y, z - 1, lightIndex);
		SpreadSkyLightRecursiveInChunk(chunk, x, y + 1, z, lightIndex);
		SpreadSkyLightRecursiveInChunk(chunk, x, y - 1, z, lightIndex);
	}

	private void SpreadSkyLightAround(int x, int y, int z, int lightIndex)
	{
		SpreadSkyLightRecursive(x - 1, y, z, lightIndex);
		SpreadSkyLightRecursive(x + 1, y, z, lightIndex);
		SpreadSkyLightRecursive(x, y, z + 1, lightIndex);
		SpreadSkyLightRecursive(x, y, z - 1, lightIndex);
		SpreadSkyLightRecursive(x, y + 1, z, lightIndex);
		SpreadSkyLightRecursive(x, y - 1, z, lightIndex);
	}

	private void SpreadBlockLightAround(int x, int y, int z, int lightIndex)
	{
		SpreadBlockLightRecursive(x - 1, y, z, lightIndex);
		SpreadBlockLightRecursive(x + 1, y, z, lightIndex);
		SpreadBlockLightRecursive(x, y, z + 1, lightIndex);
		SpreadBlockLightRecursive(x, y, z - 1, lightIndex);
		SpreadBlockLightRecursive(x, y + 1, z, lightIndex);
		SpreadBlockLightRecursive(x, y - 1, z, lightIndex);
	}

	private void SpreadBlockLightRecursive(int x, int y, int z, int lightIndex)
	{
		if (!map.IsBlockExist(x, y, z))
		{
			return;
		}
		int chunkGridX = x >> 4;
		int chunkGridZ = z >> 4;
		int xInChunk = x & 0xF;
		int yInChunk = y;
		int zInChunk = z & 0xF;
		Chunk chunk = map.GetChunk(chunkGridX, chunkGridZ);
		Block block = chunk.GetBlock(xInChunk, yInChunk, zInChunk);
		if (block.RenderAsNormalBlock())
		{
			return;
		}
		byte b = shadesOfLight[lightIndex];
		if (chunk.GetBlockLight(xInChunk, yInChunk, zInChunk) >= b)
		{
			return;
		}
		if (isSetChunkLightDirt)
		{
			chunk.isLightDirt = true;
		}
		chunk.SetBlockLight(xInChunk, yInChunk, zInChunk, b);
		int num = lightIndex + 1;
		if (num < numberOfLightShades)
		{
			SpreadBlockLightRecursive(x - 1, y, z, num);
			SpreadBlockLightRecursive(x + 1, y, z, num);
			SpreadBlockLightRecursive(x, y, z + 1, num);
			SpreadBlockLightRecursive(x, y, z - 1, num);
			SpreadBlockLightRecursive(x, y + 1, z, num);
			SpreadBlockLightRecursive(x, y - 1, z, num);
		}
	}

	private void SpreadSkyLightRecursiveInChunk(Chunk chunk, int x, int y, int z, int lightIndex)
	{
		if (x < 0 || x >= 16 || y < 0 || y >= 128 || z < 0 || z >= 16)
		{
			return;
		}
		if (!Block.IsSolid(chunk.GetBlockType(x, y, z)))
		{
			byte b = shadesOfLight[lightIndex];
			if (chunk.GetSkyLight(x, y, z) >= b)
			{
				return;
			}
			if (isSetChunkLightDirt)
			{
				chunk.isLightDirt = true;
			}
			chunk.SetSkyLight(x, y, z, b);
			int num = lightIndex + 1;
			if (num < numberOfLightShades)
			{
				if (num < numberOfLightShades && y > 1 && chunk.precipitationHeightMap[x * 16 + z] > y + 1)
				{
					chunk.precipitationHeightMap[x * 16 + z] = y + 1;
				}
				SpreadSkyLightRecursiveInChunk(chunk, x - 1, y, z, num);
				SpreadSkyLightRecursiveInChunk(chunk, x + 1, y, z, num);
				SpreadSkyLightRecursiveInChunk(chunk, x, y, z + 1, num);
				SpreadSkyLightRecursiveInChunk(chunk, x, y, z - 1, num);
				SpreadSkyLightRecursiveInChunk(chunk, x, y + 1, z, num);
				SpreadSkyLightRecursiveInChunk(chunk, x, y - 1, z, num);
			}
		}
	}

	private void SpreadSkyLightRecursive(int x, int y, int z, int lightIndex)
	{
		if (!map.IsBlockExist(x, y, z))
		{
			return;
		}
		int chunkGridX = x >> 4;
		int chunkGridZ = z >> 4;
		int xInChunk = x & 0xF;
		int yInChunk = y;
		int zInChunk = z & 0xF;
		Chunk chunk = map.GetChunk(chunkGridX, chunkGridZ);
		if (Block.IsSolid(chunk.GetBlockType(xInChunk, yInChunk, zInChunk)))
		{
			return;
		}
		byte b = shadesOfLight[lightIndex];
		if (chunk.GetSkyLight(xInChunk, yInChunk, zInChunk) >= b)
		{
			return;
		}
		if (isSetChunkLightDirt)
		{
			chunk.isLightDirt = true;
		}
		chunk.SetSkyLight(xInChunk, yInChunk, zInChunk, b);
		int num = lightIndex + 1;
		if (num < numberOfLightShades - 1)
		{
			SpreadSkyLightRecursive(x - 1, y, z, num);
			SpreadSkyLightRecursive(x + 1, y, z, num);
			SpreadSkyLightRecursive(x, y, z + 1, num);
			SpreadSkyLightRecursive(x, y, z - 1, num);
			SpreadSkyLightRecursive(x, y + 1, z, num);
			SpreadSkyLightRecursive(x, y - 1, z, num);
		}
	}

	private void FindSkyLightReferedBlocks(int x, int y, int z)
	{
		referedBlockList.Clear();
		byte origin = map.GetSkyLight(x, y, z);
		FindSkyLightReferedBlocksRecursive(x - 1, y, z, origin);
		FindSkyLightReferedBlocksRecursive(x + 1, y, z, origin);
		FindSkyLightReferedBlocksRecursive(x, y, z + 1, origin);
		FindSkyLightReferedBlocksRecursive(x, y, z - 1, origin);
		FindSkyLightReferedBlocksRecursive(x, y + 1, z, origin);
		FindSkyLightReferedBlocksRecursive(x, y - 1, z, origin);
		referedBlockList.Add(new Vector3i(x, y, z));
	}

	private void FindSkyLightReferedBlocksRecursive(int x, int y, int z, byte light)
	{
		if (!map.IsBlockExist(x, y, z))
		{
			return;
		}
		int chunkGridX = x >> 4;
		int chunkGridZ = z >> 4;
		int xInChunk = x & 0xF;
		int yInChunk = y;
		int zInChunk = z & 0xF;
		Chunk chunk = map.GetChunk(chunkGridX, chunkGridZ);
		byte skyLight = chunk.GetSkyLight(xInChunk, yInChunk, zInChunk);
		if (light - skyLight != 1)
		{
			return;
		}
		referedBlockList.Add(new Vector3i(x, y, z));
		map.SetSkyLight(x, y, z, 0);
		if (skyLight > 1)
		{
			FindSkyLightReferedBlocksRecursive(x - 1, y, z, skyLight);
			FindSkyLightReferedBlocksRecursive(x + 1, y, z, skyLight);
			FindSkyLightReferedBlocksRecursive(x, y, z + 1, skyLight);
			FindSkyLightReferedBlocksRecursive(x, y, z - 1, skyLight);
			FindSkyLightReferedBlocksRecursive(x, y + 1, z, skyLight);
			FindSkyLightReferedBlocksRecursive(x, y - 1, z, skyLight);
		}
	}

	public void RecalculateSkyLightAround(int x, int y, int z, byte lightTo)
	{
		byte skyLight = map.GetSkyLight(x, y, z);
		if (skyLight == lightTo)
		{
			return;
		}
		if (skyLight < lightTo)
		{
			map.SetSkyLight(x, y, z, lightTo);
			isSetChunkLightDirt = true;
			RecalculateSkyLightAroundRecursive(x, y, z);
			isSetChunkLightDirt = false;
			return;
		}
		FindSkyLightReferedBlocks(x, y, z);
		map.SetSkyLight(x, y, z, lightTo);
		isSetChunkLightDirt = true;
		for (int i = 0; i < referedBlockList.Count; i++)
		{
			x = referedBlockList[i].x;
			y = referedBlockList[i].y;
			z = referedBlockList[i].z;
			map.SetSkyLight(x, y, z, 0);
			map.MarkBlockLightDirt(x, y, z);
			RecalculateSkyLightAroundRecursive(x - 1, y, z);
			RecalculateSkyLightAroundRecursive(x + 1, y, z);
			RecalculateSkyLightAroundRecursive(x, y, z + 1);
			RecalculateSkyLightAroundRecursive(x, y, z - 1);
			RecalculateSkyLightAroundRecursive(x, y + 1, z);
			RecalculateSkyLightAroundRecursive(x, y - 1, z);
		}
		isSetChunkLightDirt = false;
	}

	public void RecalculateSkyLightAroundOnTop(int x, int z, int originHeight, int newHeight)
	{
		for (int i = newHeight; i > originHeight; i--)
		{
			RecalculateSkyLightAround(x, i, z, 0);
		}
	}

	public void RecalculateSkyLightAround(int x, int y, int z)
	{
		byte b = map.GetSkyLight(x, y, z);
		if (map.GetHeight(x, z) < y)
		{
			b = shadesOfLight[0];
		}
		bool flag = true;
		if (b <= 1)
		{
			flag = false;
		}
		if (flag)
		{
			RecalculateSkyLightAround(x, y, z, b);
			isSetChunkLightDirt = true;
			RecalculateSkyLightAroundRecursive(x - 1, y, z);
			RecalculateSkyLightAroundRecursive(x + 1, y, z);
			RecalculateSkyLightAroundRecursive(x, y, z + 1);
			RecalculateSkyLightAroundRecursive(x, y, z - 1);
			RecalculateSkyLightAroundRecursive(x, y + 1, z);
			RecalculateSkyLightAroundRecursive(x, y - 1, z);
			isSetChunkLightDirt = false;
		}
		else
		{
			map.SetSkyLight(x, y, z, b);
			isSetChunkLightDirt = true;
			RecalculateSkyLightAroundRecursive(x - 1, y, z);
			RecalculateSkyLightAroundRecursive(x + 1, y, z);
			RecalculateSkyLightAroundRecursive(x, y, z + 1);
			RecalculateSkyLightAroundRecursive(x, y, z - 1);
			RecalculateSkyLightAroundRecursive(x, y + 1, z);
			RecalculateSkyLightAroundRecursive(x, y - 1, z);
			isSetChunkLightDirt = false;
		}
	}

	private void RecalculateSkyLightAroundRecursive(int x, int y, int z)
	{
		byte skyLight = map.GetSkyLight(x, y, z);
		if (skyLight != 0)
		{
			int num = numberOfLightShades - skyLight - 1;
			if (num < numberOfLightShades - 1)
			{
				SpreadSkyLightAround(x, y, z, num + 1);
			}
		}
	}

	private void FindReferedBlocks(int x, int y, int z)
	{
		referedBlockList.Clear();
		byte origin = map.GetBlockLight(x, y, z);
		FindReferedBlocksRecursive(x - 1, y, z, origin);
		FindReferedBlocksRecursive(x + 1, y, z, origin);
		FindReferedBlocksRecursive(x, y, z + 1, origin);
		FindReferedBlocksRecursive(x, y, z - 1, origin);
		FindReferedBlocksRecursive(x, y + 1, z, origin);
		FindReferedBlocksRecursive(x, y - 1, z, origin);
	}

	private void FindReferedBlocksRecursive(int x, int y, int z, byte light)
	{
		if (!map.IsBlockExist(x, y, z))
		{
			return;
		}
		int chunkGridX = x >> 4;
		int chunkGridZ = z >> 4;
		int xInChunk = x & 0xF;
		int yInChunk = y;
		int zInChunk = z & 0xF;
		Chunk chunk = map.GetChunk(chunkGridX, chunkGridZ);
		byte blockLight = chunk.GetBlockLight(xInChunk, yInChunk, zInChunk);
		if (light - blockLight != 1)
		{
			return;
		}
		referedBlockList.Add(new Vector3i(x, y, z));
		map.SetBlockLight(x, y, z, 0);
		if (blockLight > 1)
		{
			FindReferedBlocksRecursive(x - 1, y, z, blockLight);
			FindReferedBlocksRecursive(x + 1, y, z, blockLight);
			FindReferedBlocksRecursive(x, y, z + 1, blockLight);
			FindReferedBlocksRecursive(x, y, z - 1, blockLight);
			FindReferedBlocksRecursive(x, y + 1, z, blockLight);
			FindReferedBlocksRecursive(x, y - 1, z, blockLight);
		}
	}

	public void RecalculateBlockLightAround(int x, int y, int z, byte lightTo)
	{
		byte blockLight = map.GetBlockLight(x, y, z);
		if (blockLight == lightTo)
		{
			return;
		}
		if (blockLight < lightTo)
		{
			map.SetBlockLight(x, y, z, lightTo);
			isSetChunkLightDirt = true;
			RecalculateBlockLightAroundRecursive(x, y, z);
			isSetChunkLightDirt = false;
			return;
		}
		FindReferedBlocks(x, y, z);
		map.SetBlockLight(x, y, z, lightTo);
		isSetChunkLightDirt = true;
		for (int i = 0; i < referedBlockList.Count; i++)
		{
			x = referedBlockList[i].x;
			y = referedBlockList[i].y;
			z = referedBlockList[i].z;
			map.SetBlockLight(x, y, z, 0);
			map.MarkBlockLightDirt(x, y, z);
			RecalculateBlockLightAroundRecursive(x - 1, y, z);
			RecalculateBlockLightAroundRecursive(x + 1, y, z);
			RecalculateBlockLightAroundRecursive(x, y, z + 1);
			RecalculateBlockLightAroundRecursive(x, y, z - 1);
			RecalculateBlockLightAroundRecursive(x, y + 1, z);
			RecalculateBlockLightAroundRecursive(x, y - 1, z);
		}
		isSetChunkLightDirt = false;
	}

	public void RecalculateBlockLightAround(int x, int y, int z)
	{
		byte blockLight = map.GetBlockLight(x, y, z);
		bool flag = true;
		if (blockLight <= 1)
		{
			flag = false;
		}
		if (flag)
		{
			RecalculateBlockLightAround(x, y, z, blockLight);
			isSetChunkLightDirt = true;
			RecalculateBlockLightAroundRecursive(x - 1, y, z);
			RecalculateBlockLightAroundRecursive(x + 1, y, z);
			RecalculateBlockLightAroundRecursive(x, y, z + 1);
			RecalculateBlockLightAroundRecursive(x, y, z - 1);
			RecalculateBlockLightAroundRecursive(x, y + 1, z);
			RecalculateBlockLightAroundRecursive(x, y - 1, z);
			isSetChunkLightDirt = false;
		}
		else
		{
			map.SetBlockLight(x, y, z, blockLight);
			isSetChunkLightDirt = true;
			RecalculateBlockLightAroundRecursive(x - 1, y, z);
			RecalculateBlockLightAroundRecursive(x + 1, y, z);
			RecalculateBlockLightAroundRecursive(x, y, z + 1);
			RecalculateBlockLightAroundRecursive(x, y, z - 1);
			RecalculateBlockLightAroundRecursive(x, y + 1, z);
			RecalculateBlockLightAroundRecursive(x, y - 1, z);
			isSetChunkLightDirt = false;
		}
	}

	private void RecalculateBlockLightAroundRecursive(int x, int y, int z)
	{
		byte blockLight = map.GetBlockLight(x, y, z);
		if (blockLight != 0)
		{
			int num = numberOfLightShades - blockLight - 1;
			if (num < numberOfLightShades - 1)
			{
				SpreadBlockLightAround(x, y, z, num + 1);
			}
		}
	}
}
