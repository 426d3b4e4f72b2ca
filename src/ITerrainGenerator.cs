/*
 * Contract for two passes over a list of chunks: generating terrain and populating.
 */
using System.Collections.Generic;

public interface ITerrainGenerator
{
    void GenerateChunkTerrain(List<Chunk> chunks);
    void Populate(List<Chunk> chunks);
}
