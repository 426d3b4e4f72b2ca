/*
 * Places single-trunk trees in the voxel map, either while decorating a chunk or on demand through
 * Generate. Both paths draw a trunk height from minHeight up to maxHeight minus one, check the
 * column with CheckValidity, and call GenerateTree. GenerateTree lays the Wood trunk and rolls one
 * of four leaf shapes around its top. The leaf shapes convert world coordinates to a chunk and a
 * local position with >> 4 and & 0xF, fill only Air blocks, and raise the chunk's
 * maxPrecipitationHeight only when called from Generate.
 */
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
		// The base is the chunk's middle column, and the random offset runs from 0 to SIZE_X - 1,
		// so chosen columns span from mid-chunk into the next chunk on each axis.
		int blockX = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X / 2;
		int blockZ = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z / 2;
		for (int i = 0; i < countPerChunk; i++)
		{
			// Each of the countPerChunk attempts succeeds with a probabilityPercentage chance; 30
			// gives a 30 in 100 chance.
			if (rand.Next(100) >= probabilityPercentage)
			{
				continue;
			}
			int posX = blockX + rand.Next(Chunk.SIZE_X);
			int posZ = blockZ + rand.Next(Chunk.SIZE_Z);
			int precipitationHeight = MonoInstance<World>.instance.map.GetPrecipitationHeight(posX, posZ);
			// The height is drawn before the column is checked, so the random sequence advances
			// the same way whether or not a tree is placed.
			int treeHeight = rand.Next(minHeight, maxHeight);
			// The surface must lie between 1 and 99, with Dirt or GrassLand just below it.
			if (precipitationHeight >= 1 && precipitationHeight < 100)
			{
				BlockType blockType = MonoInstance<World>.instance.map.GetBlockType(posX, precipitationHeight - 1, posZ);
				switch (blockType)
				{
				case BlockType.Dirt:
				case BlockType.GrassLand:
					if (CheckValidity(posX, precipitationHeight, posZ, treeHeight))
					{
						GenerateTree(posX, precipitationHeight, posZ, treeHeight, rand);
					}
					break;
				}
			}
		}
	}

	public bool Generate(int worldX, int worldY, int worldZ)
	{
		Random worldRandom = MonoInstance<World>.instance.worldRandom;
		int height = worldRandom.Next(minHeight, maxHeight);
		if (!CheckValidity(worldX, worldY, worldZ, height))
		{
			return false;
		}
		GenerateTree(worldX, worldY, worldZ, height, worldRandom, true);
		return true;
	}

	private bool CheckValidity(int x, int y, int z, int height)
	{
		for (int i = 0; i < height; i++)
		{
			BlockType blockType = MonoInstance<World>.instance.map.GetBlockType(x, y + i, z);
			// Every trunk block must be Air or a Sapling, so a tree can grow over its own sapling.
			if (blockType != BlockType.Air && blockType != BlockType.Sapling)
			{
				return false;
			}
			if (i != height - 1)
			{
				continue;
			}
			int airCount = 0;
			// At the trunk's top block, Air is counted among every Vector3i.Directions neighbour
			// except the last entry, and at least 4 must be Air.
			for (int j = 0; j < Vector3i.Directions.Length - 1; j++)
			{
				blockType = MonoInstance<World>.instance.map.GetBlockType(x + Vector3i.Directions[j].x, y + i + Vector3i.Directions[j].y, z + Vector3i.Directions[j].z);
				if (blockType == BlockType.Air)
				{
					airCount++;
				}
			}
			if (airCount < 4)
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
		// The roll of 0 to 99 gives Dracaena 2%, Small 6%, Palm 7% and Osmanthus 85%. Each crown
		// is centred on the trunk's top block, except the palm, which starts one block above it.
		int kind = rand.Next(100);
		if (kind < 2)
		{
			y += height - 1;
			DracaenaTree(x, y, z, rand, updateHeight);
		}
		else if (kind < 8)
		{
			y += height - 1;
			SmallTree(x, y, z, rand, updateHeight);
		}
		else if (kind < 15)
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
		// Layer i sits i blocks up and i steps out along each diagonal, so layer 0 puts leaves at
		// the centre.
		for (int i = 0; i < 3; i++)
		{
			int distance = i;
			for (int j = 0; j < Vector2i.DiagonalDirections.Length; j++)
			{
				int dx = Vector2i.DiagonalDirections[j].x * distance;
				int dz = Vector2i.DiagonalDirections[j].z * distance;
				int blockX = centerX + dx;
				int blockY = centerY + i;
				int blockZ = centerZ + dz;
				int chunkX = blockX >> 4;
				int chunkZ = blockZ >> 4;
				int x = blockX & 0xF;
				int y = blockY;
				int z = blockZ & 0xF;
				Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
				BlockType blockType = chunk.GetBlockType(x, y, z);
				if (blockType == BlockType.Air)
				{
					chunk.SetBlockType(x, y, z, BlockType.Leaves);
					if (updateHeight && chunk.maxPrecipitationHeight < y)
					{
						chunk.maxPrecipitationHeight = y;
					}
				}
			}
		}
		for (int k = 0; k < 3; k++)
		{
			// Fronds at height k reach 4 - k steps out, with dz moved one step toward zero; a (1,
			// 1) diagonal at k = 0 gives dx 4 and dz 3.
			int distance = 4 - k;
			for (int l = 0; l < Vector2i.DiagonalDirections.Length; l++)
			{
				int dx = Vector2i.DiagonalDirections[l].x * distance;
				int dz = Vector2i.DiagonalDirections[l].z * distance;
				if (dz < 0)
				{
					dz++;
				}
				else
				{
					dz--;
				}
				int blockX = centerX + dx;
				int blockY = centerY + k;
				int blockZ = centerZ + dz;
				int chunkX = blockX >> 4;
				int chunkZ = blockZ >> 4;
				int x = blockX & 0xF;
				int y = blockY;
				int z = blockZ & 0xF;
				Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
				BlockType blockType = chunk.GetBlockType(x, y, z);
				if (blockType == BlockType.Air)
				{
					chunk.SetBlockType(x, y, z, BlockType.Leaves);
					if (updateHeight && chunk.maxPrecipitationHeight < y)
					{
						chunk.maxPrecipitationHeight = y;
					}
				}
			}
		}
	}

	private void SmallTree(int centerX, int centerY, int centerZ, Random rand, bool updateHeight)
	{
		for (int i = -1; i < 2; i++)
		{
			int radius = 1;
			for (int j = -radius; j <= radius; j++)
			{
				for (int k = -radius; k <= radius; k++)
				{
					int blockX = centerX + j;
					int blockY = centerY + i;
					int blockZ = centerZ + k;
					int chunkX = blockX >> 4;
					int chunkZ = blockZ >> 4;
					int x = blockX & 0xF;
					int y = blockY;
					int z = blockZ & 0xF;
					Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
					BlockType blockType = chunk.GetBlockType(x, y, z);
					// Edge cells of each 3 by 3 layer are skipped with a 1 in 32 chance. Inner
					// cells never draw from rand, because of the short-circuit.
					if ((j == -radius || k == -radius || j == radius || k == radius) && rand.Next(32) == 0)
					{
						continue;
					}
					if (blockType == BlockType.Air)
					{
						chunk.SetBlockType(x, y, z, BlockType.Leaves);
						if (updateHeight && chunk.maxPrecipitationHeight < y)
						{
							chunk.maxPrecipitationHeight = y;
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
			// Layers from i = -1 to 3 have radii 1, 3, 2, 1 and 0, tapering from a 7 by 7 layer to
			// a single top block. Edge cells are skipped with a 1 in 16 chance.
			int radius = 3 - i;
			if (i < 0)
			{
				radius = 1;
			}
			for (int j = -radius; j <= radius; j++)
			{
				for (int k = -radius; k <= radius; k++)
				{
					int blockX = centerX + j;
					int blockY = centerY + i;
					int blockZ = centerZ + k;
					int chunkX = blockX >> 4;
					int chunkZ = blockZ >> 4;
					int x = blockX & 0xF;
					int y = blockY;
					int z = blockZ & 0xF;
					Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
					BlockType blockType = chunk.GetBlockType(x, y, z);
					if ((j == -radius || k == -radius || j == radius || k == radius) && rand.Next(16) == 0)
					{
						continue;
					}
					if (blockType == BlockType.Air)
					{
						chunk.SetBlockType(x, y, z, BlockType.Leaves);
						if (updateHeight && chunk.maxPrecipitationHeight < y)
						{
							chunk.maxPrecipitationHeight = y;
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
			// Radii widen upward as 1, 2, 3 and 4 for i = -1 to 2. The top layer draws a radius of
			// 1 or 2, giving a crown that is wide at the top.
			int radius = i + 2;
			if (i > 2)
			{
				radius = rand.Next(1, 3);
			}
			for (int j = -radius; j <= radius; j++)
			{
				for (int k = -radius; k <= radius; k++)
				{
					int blockX = centerX + j;
					int blockY = centerY + i;
					int blockZ = centerZ + k;
					int chunkX = blockX >> 4;
					int chunkZ = blockZ >> 4;
					int x = blockX & 0xF;
					int y = blockY;
					int z = blockZ & 0xF;
					Chunk chunk = MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ);
					BlockType blockType = chunk.GetBlockType(x, y, z);
					if ((j == -radius || k == -radius || j == radius || k == radius) && rand.Next(16) == 0)
					{
						continue;
					}
					if (blockType == BlockType.Air)
					{
						chunk.SetBlockType(x, y, z, BlockType.Leaves);
						if (updateHeight && chunk.maxPrecipitationHeight < y)
						{
							chunk.maxPrecipitationHeight = y;
						}
					}
				}
			}
		}
	}
}
