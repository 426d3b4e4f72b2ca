/*
 * Wraps one seeded ChunkTerrainGenerator. After generation it resets the chunk's metadata, block
 * update list and height data to match the new blocks.
 */
using System;

// Fills a chunk with the terrain and decorations of ChunkTerrainGenerator for the world seed.
public class MyTerrainGenMethod
{
    private readonly ChunkTerrainGenerator generator;

    public MyTerrainGenMethod(int seed)
    {
        generator = new ChunkTerrainGenerator(seed);
    }

    public void GenerateTerrain(Chunk chunk)
    {
        chunk.SetBlockList(generator.Generate(chunk));
        // Fresh terrain carries no metadata, and the update list is rebuilt from scratch with
        // every block index whose block type reports NeedUpdate.
        Array.Clear(chunk.blockMetaDatas, 0, chunk.blockMetaDatas.Length);
        chunk.updateBlockList.Clear();
        for (int i = 0; i < chunk.blockIds.Length; i++)
        {
            if (Block.blocks[chunk.blockIds[i]].NeedUpdate())
            {
                chunk.updateBlockList.Add(i);
            }
        }
        chunk.maxPrecipitationHeight = 0;
        // Heights are recomputed from the new blocks after the precipitation height is zeroed.
        chunk.UpdateHeightMap();
    }

    public void Populate(Chunk chunk)
    {
        generator.Populate(chunk);
    }
}
