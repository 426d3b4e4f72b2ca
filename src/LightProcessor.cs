/*
 * Computes and updates per-cell light, stored as one byte per cell with sky light in the low four
 * bits and block light in the high four. LightChunks and GenLight rebuild column heights, fill sky
 * light down each column and seed torch, fire and flower cells. They then flood light outward with
 * recursive six-neighbour spreads that lose one level per step and stop where a cell is already at
 * least as bright. SpreadExtBoundarySkyLight carries sky light across chunk borders through the
 * map. The Recalculate methods repair light after an edit, sharing referedBlockList and
 * isSetChunkLightDirt, so on one instance they have to run one at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightProcessor
{
	/// <summary>
	/// Runs LightChunk over a chunk list when World.isUseMultiThread is set.
	/// </summary>
	private readonly IBatchProcessor<Chunk> m_BatchProcessor;

	private readonly Map map;

	/// <summary>
	/// Maps a light index to a level: index i holds numberOfLightShades - i - 1, so with 16 shades
	/// index 0 is 15 and index 15 is 0. Spreads raise the index by one per block.
	/// </summary>
	public byte[] shadesOfLight;

	/// <summary>
	/// Serves both as the length of shadesOfLight and as the index where spreading stops. Levels
	/// are stored in 4-bit nibbles, so values above 16 would overflow them.
	/// </summary>
	public int numberOfLightShades = 16;

	/// <summary>
	/// While true, every chunk whose light a spread writes gets isLightDirt set. Only the
	/// Recalculate methods switch it on, and only for the span of their spreads.
	/// </summary>
	private bool isSetChunkLightDirt;

	/// <summary>
	/// Cells gathered by the Find...Recursive searches; it is cleared at the start of each search,
	/// so it holds only the latest one.
	/// </summary>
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

	/// <summary>
	/// Rebuilds both column heights by scanning from the top. precipitationHeightMap gets one above
	/// the first block that is neither type 0 nor AirWall; heightMap gets the first block that
	/// renders as a normal block or is water. Block indices pack x from bit 11 up, y in bits 4 to
	/// 10 (y up to 127) and z in bits 0 to 3. The height maps use i * 16 + j. A column with no
	/// matching block keeps its previous values.
	/// </summary>
	private void FixHeightMap(Chunk chunk)
	{
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int columnIndex = i << 11;
			// Starting one below lets the increment at the top of the inner loop land on j; for
			// example, i = 2 gives 4095, then 4096 for j = 0.
			columnIndex--;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				columnIndex++;
				bool isPrecipitationSet = false;
				int mapIndex = (i << 4) | j;
				for (int y = map.maxHeight - 1; y >= 0; y--)
				{
					int blockIndex = columnIndex | (y << 4);
					BlockType blockType = (BlockType)chunk.blockIds[blockIndex];
					if (!isPrecipitationSet && blockType != 0 && blockType != BlockType.AirWall)
					{
						chunk.precipitationHeightMap[mapIndex] = y + 1;
						if (chunk.maxPrecipitationHeight < y)
						{
							chunk.maxPrecipitationHeight = y;
						}
						isPrecipitationSet = true;
					}
					// The scan stops at this block. A block above it that counts for precipitation
					// has already set that height earlier in the same pass.
					if (Block.blocks[(int)blockType].blockProperty.renderAsNormalBlock || blockType == BlockType.Water)
					{
						chunk.heightMap[mapIndex] = y;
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

	/// <summary>
	/// Relights a batch from scratch: it fixes heightmaps for every chunk, zeroes all light arrays,
	/// and only then lights any chunk. All clearing must finish before lighting starts, because
	/// lighting one chunk spreads block light through the map into neighbouring chunks, and a later
	/// clear would wipe it.
	/// </summary>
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

	/// <summary>
	/// Lights one chunk without zeroing its light array first. Only the column fill and the source
	/// seeding overwrite values; spreads keep any existing cell that is at least as bright.
	/// </summary>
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

	/// <summary>
	/// Spreads sky light from the outer ring of columns (local 0 and 15 on each axis) using world
	/// heights, so it can reach neighbouring chunks. The in-chunk pass reads heights past the edge
	/// as 0. The loops revisit the corners, which costs little because a spread stops at cells that
	/// are already lit as brightly.
	/// </summary>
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

	/// <summary>
	/// Fills sky light first, then seeds block sources. After that, each column spreads sky light
	/// sideways below taller neighbours and spreads block light from every Torch, Fire or
	/// LightFlower it finds.
	/// </summary>
	private void LightChunk(Chunk chunk)
	{
		SetSkyLightInChunk(chunk);
		SetBlockLightInChunk(chunk);
		int originX = chunk.chunkX << 4;
		int originZ = chunk.chunkZ << 4;
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int columnIndex = i << 11;
			columnIndex--;
			int worldX = originX + i;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				columnIndex++;
				int worldZ = originZ + j;
				LightNeighborHeightInChunk(chunk, i, j);
				// k stops at 126, so cells at y = 127 are not scanned for sources here.
				for (int k = 0; k < 127; k++)
				{
					int blockIndex = columnIndex | (k << 4);
					BlockType blockType = (BlockType)chunk.blockIds[blockIndex];
					// Index 1 gives neighbours 14, one below a torch's 15; index 5 gives 10, one
					// below a LightFlower's 11.
					if (blockType == BlockType.Torch || blockType == BlockType.Fire)
					{
						SpreadBlockLightAround(worldX, k, worldZ, 1);
					}
					else if (blockType == BlockType.LightFlower)
					{
						SpreadBlockLightAround(worldX, k, worldZ, 5);
					}
				}
			}
		}
	}

	/// <summary>
	/// Seeds source cells: Torch and Fire get shadesOfLight[0] (15) and LightFlower gets
	/// shadesOfLight[4] (11). Only cells up to one above heightMap are checked; for example,
	/// heightMap 64 limits the check to y ≤ 65.
	/// </summary>
	private void SetBlockLightInChunk(Chunk chunk)
	{
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int columnIndex = i << 11;
			columnIndex--;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				columnIndex++;
				for (int y = map.maxHeight + 1; y >= 0; y--)
				{
					if (y > chunk.heightMap[i * Chunk.SIZE_Z + j] + 1)
					{
						continue;
					}
					int blockIndex = columnIndex | (y << 4);
					switch ((BlockType)chunk.blockIds[blockIndex])
					{
					case BlockType.Torch:
					case BlockType.Fire:
					{
						byte light = chunk.lights[blockIndex];
						byte blockLight = shadesOfLight[0];
						// Masking with 15 keeps the sky nibble and the shift moves the level into
						// the high nibble; for example, 0x07 under a torch becomes 0xF7.
						light &= 15;
						blockLight <<= 4;
						light |= blockLight;
						chunk.lights[blockIndex] = light;
						break;
					}
					case BlockType.LightFlower:
					{
						byte light = chunk.lights[blockIndex];
						byte blockLight = shadesOfLight[4];
						light &= 15;
						blockLight <<= 4;
						light |= blockLight;
						chunk.lights[blockIndex] = light;
						break;
					}
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the sky nibble down each column. Cells at or above precipitationHeightMap get full
	/// light. Below that, light continues down through non-solid cells until the first solid block,
	/// and everything beneath it is left as it was.
	/// </summary>
	private void SetSkyLightInChunk(Chunk chunk)
	{
		byte fullLight = shadesOfLight[0];
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int columnIndex = i << 11;
			columnIndex--;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				columnIndex++;
				int y = map.maxHeight - 1;
				byte waterReduce = 0;
				bool isInWater = false;
				bool isUncovered = true;
				while (y >= 0)
				{
					int blockIndex = columnIndex | (y << 4);
					if (y > chunk.precipitationHeightMap[i * Chunk.SIZE_Z + j] - 1)
					{
						byte light = chunk.lights[blockIndex];
						light &= 0xF0;
						light |= fullLight;
						chunk.lights[blockIndex] = light;
						y--;
						continue;
					}
					BlockType blockType = (BlockType)chunk.blockIds[blockIndex];
					if (isUncovered && !Block.IsSolid(blockType))
					{
						if (blockType == BlockType.Water)
						{
							isInWater = true;
						}
						// After the first water cell, every further non-solid cell, water or not,
						// loses two more levels: 13, 11, ..., 1. From the eighth such cell on it
						// gets 0, because waterReduce jumps to 15 once another +2 would pass 14.
						if (isInWater && waterReduce < numberOfLightShades - 2)
						{
							waterReduce += 2;
						}
						else if (isInWater)
						{
							waterReduce = (byte)(numberOfLightShades - 1);
						}
						byte light = chunk.lights[blockIndex];
						light &= 0xF0;
						light |= (byte)(fullLight - waterReduce);
						chunk.lights[blockIndex] = light;
					}
					else
					{
						isUncovered = false;
					}
					y--;
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 when IsBlockExist fails for (x, 0, z). The shift and mask also work for negatives:
	/// -1 gives chunk -1, column 15.
	/// </summary>
	private int GetHeight(int xWorld, int zWorld)
	{
		if (!map.IsBlockExist(xWorld, 0, zWorld))
		{
			return 0;
		}
		Chunk chunk = map.GetChunk(xWorld >> 4, zWorld >> 4);
		return chunk.GetHeight(xWorld & 0xF, zWorld & 0xF);
	}

	/// <summary>
	/// Returning 0 outside the chunk means edge columns never see a taller neighbour beyond the
	/// border.
	/// </summary>
	private int GetHeightInChunk(Chunk chunk, int x, int z)
	{
		if (x < 0 || x >= map.chunkBlockCountX || z < 0 || z >= map.chunkBlockCountZ)
		{
			return 0;
		}
		return chunk.GetHeight(x, z);
	}

	/// <summary>
	/// Lights the sides of a column that stands below a taller neighbour. Each cell from height + 1
	/// up to the tallest of the four neighbours spreads at index 1, so adjacent non-solid cells get
	/// 14. For example, height 60 with a tallest neighbour of 64 spreads from y 61 through 64.
	/// </summary>
	private void LightNeighborHeightInChunk(Chunk chunk, int x, int z)
	{
		int height = chunk.GetHeight(x, z);
		int heightLeft = GetHeightInChunk(chunk, x - 1, z);
		int heightRight = GetHeightInChunk(chunk, x + 1, z);
		int heightBack = GetHeightInChunk(chunk, x, z - 1);
		int heightForward = GetHeightInChunk(chunk, x, z + 1);
		int maxNeighborHeight = heightLeft;
		if (maxNeighborHeight < heightRight)
		{
			maxNeighborHeight = heightRight;
		}
		if (maxNeighborHeight < heightBack)
		{
			maxNeighborHeight = heightBack;
		}
		if (maxNeighborHeight < heightForward)
		{
			maxNeighborHeight = heightForward;
		}
		if (height >= maxNeighborHeight)
		{
			return;
		}
		for (int i = height + 1; i <= maxNeighborHeight; i++)
		{
			SpreadSkyLightAroundInChunk(chunk, x, i, z, 1);
		}
	}

	/// <summary>
	/// Runs the same test as LightNeighborHeightInChunk but reads heights in world coordinates, so
	/// columns in other chunks count and missing ones read as 0.
	/// </summary>
	private void LightNeighborHeight(int xWorld, int zWorld)
	{
		int height = GetHeight(xWorld, zWorld);
		int heightLeft = GetHeight(xWorld - 1, zWorld);
		int heightRight = GetHeight(xWorld + 1, zWorld);
		int heightBack = GetHeight(xWorld, zWorld - 1);
		int heightForward = GetHeight(xWorld, zWorld + 1);
		int maxNeighborHeight = heightLeft;
		if (maxNeighborHeight < heightRight)
		{
			maxNeighborHeight = heightRight;
		}
		if (maxNeighborHeight < heightBack)
		{
			maxNeighborHeight = heightBack;
		}
		if (maxNeighborHeight < heightForward)
		{
			maxNeighborHeight = heightForward;
		}
		if (height >= maxNeighborHeight)
		{
			return;
		}
		for (int i = height + 1; i <= maxNeighborHeight; i++)
		{
			SpreadSkyLightAround(xWorld, i, zWorld, 1);
		}
	}

	/// <summary>
	/// For one border column, each cell from the precipitation height (or 1 if that is 0) up to the
	/// tallest world neighbour passes its own sky light, minus one, to its neighbours.
	/// </summary>
	private void LightNeighborInHeight(Chunk chunk, int localX, int localZ)
	{
		int worldX = (chunk.chunkX << 4) + localX;
		int worldZ = (chunk.chunkZ << 4) + localZ;
		int startHeight = chunk.precipitationHeightMap[localX * Chunk.SIZE_Z + localZ] - 1;
		if (startHeight < 0)
		{
			startHeight = 0;
		}
		int heightLeft = GetHeight(worldX - 1, worldZ);
		int heightRight = GetHeight(worldX + 1, worldZ);
		int heightBack = GetHeight(worldX, worldZ - 1);
		int heightForward = GetHeight(worldX, worldZ + 1);
		int maxNeighborHeight = heightLeft;
		if (maxNeighborHeight < heightRight)
		{
			maxNeighborHeight = heightRight;
		}
		if (maxNeighborHeight < heightBack)
		{
			maxNeighborHeight = heightBack;
		}
		if (maxNeighborHeight < heightForward)
		{
			maxNeighborHeight = heightForward;
		}
		for (int i = startHeight + 1; i <= maxNeighborHeight; i++)
		{
			// The index numberOfLightShades - light makes neighbours receive one less: light 15
			// gives index 1 and neighbours get 14. Light 0 would give 16, past the end of
			// shadesOfLight, so it is skipped.
			int lightIndex = numberOfLightShades - chunk.GetSkyLight(localX, i, localZ);
			if (lightIndex < numberOfLightShades)
			{
				SpreadSkyLightAround(worldX, i, worldZ, lightIndex);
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

	/// <summary>
	/// Flood fill for block light in world coordinates. It stops outside the map, at blocks that
	/// render as normal blocks, and at cells already at least as bright; otherwise it writes the
	/// level and recurses with the next index. Each step dims the light by one, so recursion goes
	/// at most numberOfLightShades - lightIndex levels deep.
	/// </summary>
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
		byte light = shadesOfLight[lightIndex];
		if (chunk.GetBlockLight(xInChunk, yInChunk, zInChunk) >= light)
		{
			return;
		}
		if (isSetChunkLightDirt)
		{
			chunk.isLightDirt = true;
		}
		chunk.SetBlockLight(xInChunk, yInChunk, zInChunk, light);
		int nextIndex = lightIndex + 1;
		if (nextIndex < numberOfLightShades)
		{
			SpreadBlockLightRecursive(x - 1, y, z, nextIndex);
			SpreadBlockLightRecursive(x + 1, y, z, nextIndex);
			SpreadBlockLightRecursive(x, y, z + 1, nextIndex);
			SpreadBlockLightRecursive(x, y, z - 1, nextIndex);
			SpreadBlockLightRecursive(x, y + 1, z, nextIndex);
			SpreadBlockLightRecursive(x, y - 1, z, nextIndex);
		}
	}

	/// <summary>
	/// Sky flood fill confined to one chunk's arrays, stopped by solid blocks. It recurses down to
	/// the last index (level 0), which never passes the ≥ test, so, as in the world version, the
	/// dimmest light written is 1.
	/// </summary>
	private void SpreadSkyLightRecursiveInChunk(Chunk chunk, int x, int y, int z, int lightIndex)
	{
		if (x < 0 || x >= Chunk.SIZE_X || y < 0 || y >= Chunk.SIZE_Y || z < 0 || z >= Chunk.SIZE_Z)
		{
			return;
		}
		if (!Block.IsSolid(chunk.GetBlockType(x, y, z)))
		{
			byte light = shadesOfLight[lightIndex];
			if (chunk.GetSkyLight(x, y, z) >= light)
			{
				return;
			}
			if (isSetChunkLightDirt)
			{
				chunk.isLightDirt = true;
			}
			chunk.SetSkyLight(x, y, z, light);
			int nextIndex = lightIndex + 1;
			if (nextIndex < numberOfLightShades)
			{
				// Lowers the column's precipitation height to one above a cell this spread lights,
				// when the stored value is higher and y > 1; FixHeightMap recomputes it when next
				// called.
				if (nextIndex < numberOfLightShades && y > 1 && chunk.precipitationHeightMap[x * Chunk.SIZE_Z + z] > y + 1)
				{
					chunk.precipitationHeightMap[x * Chunk.SIZE_Z + z] = y + 1;
				}
				SpreadSkyLightRecursiveInChunk(chunk, x - 1, y, z, nextIndex);
				SpreadSkyLightRecursiveInChunk(chunk, x + 1, y, z, nextIndex);
				SpreadSkyLightRecursiveInChunk(chunk, x, y, z + 1, nextIndex);
				SpreadSkyLightRecursiveInChunk(chunk, x, y, z - 1, nextIndex);
				SpreadSkyLightRecursiveInChunk(chunk, x, y + 1, z, nextIndex);
				SpreadSkyLightRecursiveInChunk(chunk, x, y - 1, z, nextIndex);
			}
		}
	}

	/// <summary>
	/// World sky flood fill that stops outside the map, at solid blocks and at cells already at
	/// least as bright. It stops recursing one index earlier than the block version, so the last
	/// cell it writes holds level 1.
	/// </summary>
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
		byte light = shadesOfLight[lightIndex];
		if (chunk.GetSkyLight(xInChunk, yInChunk, zInChunk) >= light)
		{
			return;
		}
		if (isSetChunkLightDirt)
		{
			chunk.isLightDirt = true;
		}
		chunk.SetSkyLight(xInChunk, yInChunk, zInChunk, light);
		int nextIndex = lightIndex + 1;
		if (nextIndex < numberOfLightShades - 1)
		{
			SpreadSkyLightRecursive(x - 1, y, z, nextIndex);
			SpreadSkyLightRecursive(x + 1, y, z, nextIndex);
			SpreadSkyLightRecursive(x, y, z + 1, nextIndex);
			SpreadSkyLightRecursive(x, y, z - 1, nextIndex);
			SpreadSkyLightRecursive(x, y + 1, z, nextIndex);
			SpreadSkyLightRecursive(x, y - 1, z, nextIndex);
		}
	}

	/// <summary>
	/// Collects the cells whose sky light came from (x, y, z). A neighbour counts when its light is
	/// exactly one below the cell that reached it; for example, origin 12 collects neighbours at
	/// 11, then their neighbours at 10. Each found cell is zeroed at once, which stops it being
	/// found twice, and the origin is appended last.
	/// </summary>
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
		// Level-1 cells are collected but not searched past, since a neighbour at 0 could not have
		// been lit from them.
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

	/// <summary>
	/// Raising the level just spreads outward from the cell. Lowering it collects and zeroes every
	/// cell that depended on the old value. Each of those is then zeroed, its chunk is marked
	/// through MarkBlockLightDirt, and its six neighbours spread their remaining light back in, so
	/// light from other sources refills the gap.
	/// </summary>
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
		// The search reads the origin's old level, so it has to run before the origin is
		// overwritten below.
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

	/// <summary>
	/// Sets sky light to 0 at each y from newHeight down to just above originHeight; for example,
	/// 60 and 63 clear y 63, 62 and 61. Nothing happens when newHeight ≤ originHeight.
	/// </summary>
	public void RecalculateSkyLightAroundOnTop(int x, int z, int originHeight, int newHeight)
	{
		for (int i = newHeight; i > originHeight; i--)
		{
			RecalculateSkyLightAround(x, i, z, 0);
		}
	}

	/// <summary>
	/// Refreshes one cell: above the column height it takes full light, otherwise its current
	/// level. Above level 1, the overload above applies that level. In every case the six
	/// neighbours then spread again, which can also bring light back into this cell.
	/// </summary>
	public void RecalculateSkyLightAround(int x, int y, int z)
	{
		byte light = map.GetSkyLight(x, y, z);
		if (map.GetHeight(x, z) < y)
		{
			light = shadesOfLight[0];
		}
		bool canSpread = true;
		if (light <= 1)
		{
			canSpread = false;
		}
		if (canSpread)
		{
			RecalculateSkyLightAround(x, y, z, light);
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
			map.SetSkyLight(x, y, z, light);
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

	/// <summary>
	/// Re-spreads a cell's sky light L to its neighbours as L - 1: L sits at index
	/// numberOfLightShades - L - 1, and the spread uses the next index. For example, L 10 gives
	/// index 5, and neighbours get 9.
	/// </summary>
	private void RecalculateSkyLightAroundRecursive(int x, int y, int z)
	{
		byte skyLight = map.GetSkyLight(x, y, z);
		if (skyLight != 0)
		{
			int lightIndex = numberOfLightShades - skyLight - 1;
			if (lightIndex < numberOfLightShades - 1)
			{
				SpreadSkyLightAround(x, y, z, lightIndex + 1);
			}
		}
	}

	/// <summary>
	/// Block-light counterpart of FindSkyLightReferedBlocks, using the same one-level-below rule,
	/// except that the origin is not added to the list.
	/// </summary>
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

	/// <summary>
	/// Block-light counterpart: raising spreads from the cell, while lowering zeroes the dependent
	/// cells and refills them from their neighbours. The origin is not in the list, so it keeps
	/// lightTo unless a neighbour's spread brightens it.
	/// </summary>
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

	/// <summary>
	/// Re-spreads around a cell from its current block light; unlike the sky version, there is no
	/// height check, so the level comes only from the cell itself.
	/// </summary>
	public void RecalculateBlockLightAround(int x, int y, int z)
	{
		byte blockLight = map.GetBlockLight(x, y, z);
		bool canSpread = true;
		if (blockLight <= 1)
		{
			canSpread = false;
		}
		if (canSpread)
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
			int lightIndex = numberOfLightShades - blockLight - 1;
			if (lightIndex < numberOfLightShades - 1)
			{
				SpreadBlockLightAround(x, y, z, lightIndex + 1);
			}
		}
	}
}
