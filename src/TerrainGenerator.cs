using System.Collections.Generic;

// Gives chunks their terrain: a chunk saved in the world's region files is loaded, any other is generated;
// then decorates the chunks not yet populated.
public class TerrainGenerator : ITerrainGenerator
{
    private readonly Map map;
    private readonly IBatchProcessor<Chunk> batchProcessor;
    private readonly MyTerrainGenMethod method;

    public TerrainGenerator(Map map, BatchProcessor<Chunk> batchProcessor, MyTerrainGenMethod method)
    {
        this.map = map;
        this.batchProcessor = batchProcessor;
        this.method = method;
    }

    // one generator's buffers are shared, so the chunks go one after the other
    public void GenerateChunkTerrain(List<Chunk> chunks)
    {
        batchProcessor.Process(chunks, GenerateChunkTerrain, false);
    }

    private void GenerateChunkTerrain(Chunk chunk)
    {
        World world = MonoInstance<World>.instance;
        ChunkProvider provider = MonoInstance<ChunkProvider>.instance;
        // the boss stage reuses chunk coordinates of the world, whose saves it must not read
        if (!world.isInBossStage && provider.IsChunkSaved(chunk.chunkX, chunk.chunkZ) && provider.LoadChunk(chunk, chunk.chunkX, chunk.chunkZ))
        {
            chunk.maxPrecipitationHeight = 0;
            chunk.UpdateTickAfterLoadFromFile(world);
            return;
        }
        method.GenerateTerrain(chunk);
    }

    // Decorations reach into the +x and +z neighbours, so a chunk is decorated once they are in the map: the given
    // chunks, and those around them that were waiting at the map's edge for them.
    public void Populate(List<Chunk> chunks)
    {
        for (int i = 0; i < chunks.Count; i++)
        {
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dz = -1; dz <= 1; dz++)
                {
                    Chunk chunk = map.GetChunk(chunks[i].chunkX + dx, chunks[i].chunkZ + dz);
                    if (chunk != null && !chunk.isTerrainPopulated && map.IsChunkExist(chunk.chunkX + 1, chunk.chunkZ + 1))
                    {
                        method.Populate(chunk);
                    }
                }
            }
        }
    }
}
