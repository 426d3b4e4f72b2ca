using UnityEngine;

// A sapling grows, with a chance of 1 in GROWTH_PROBABILITY each update tick, into a tree of its land: a
// corroded tree on corroded ground, a conifer in the snowy lands, else a broadleaf tree (the generators check
// for room and leave the sapling if there is none).
public class BlockSapling : BlockFlower
{
	/// <summary>
	/// 1 tick in 300 grows the tree.
	/// </summary>
	const int GROWTH_PROBABILITY = 300;

	public BlockSapling(BlockType type) : base(type) { }

	protected override bool CanGrowOn(BlockType groundType)
	{
		return base.CanGrowOn(groundType) || IsCorrodedGround(groundType);
	}

	public override bool NeedUpdate()
	{
		return true;
	}

	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
	{
		// y below 1 has no ground block at y-1 to read.
		if (y < 1 || world.worldRandom.Next(GROWTH_PROBABILITY) != 0)
		{
			return;
		}
		int worldX = (chunk.chunkX << Chunk.SIZE_X_BITS) + x;
		int worldZ = (chunk.chunkZ << Chunk.SIZE_Z_BITS) + z;
		Biome biome = Biome.biomeList[chunk.GetBiomeAt(x, z)];
		bool grown;
		// The ground decides before the biome: corroded ground gives a corroded tree even in snow.
		if (IsCorrodedGround(chunk.GetBlockType(x, y - 1, z)))
		{
			grown = new CorrodedTreeGenerator(3, 3, 1, 100).Generate(worldX, y, worldZ);
		}
		else if (biome == Biome.snow || biome == Biome.taiga)
		{
			grown = new ConiferTreeGenerator(3, 3, 1, 100).Generate(worldX, y, worldZ);
		}
		else
		{
			grown = new TreeGenerator(4, 7, 1, 100).Generate(worldX, y, worldZ);
		}
		// A generator that found no room leaves the sapling to try again.
		if (!grown)
		{
			return;
		}
		// A tree can reach into neighbouring chunks, so every existing chunk of the 3x3 around it
		// is marked.
		for (int dx = -1; dx <= 1; dx++)
		{
			for (int dz = -1; dz <= 1; dz++)
			{
				if (world.map.IsChunkExist(chunk.chunkX + dx, chunk.chunkZ + dz))
				{
					world.map.GetChunk(chunk.chunkX + dx, chunk.chunkZ + dz).markedUpdate = true;
				}
			}
		}
	}
}
