/*
 * Contract for building meshes for a list of chunks in one call; Map.GenMesh passes it the changed
 * shown chunks.
 */
using System.Collections.Generic;

public interface IMeshGenerator
{
    void GenerateMeshes(List<Chunk> chunks);
}
