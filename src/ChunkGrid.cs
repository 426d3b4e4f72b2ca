/*
 * Holds grid bounds and a chunk array; the constructor leaves every field at its default.
 */
using UnityEngine;

public class ChunkGrid
{
    public int minX;
    public int minZ;
    public int size;

    public Chunk[,] chunks;

    public int maxX;
    public int maxZ;
    public int widthX;
    public int widthZ;

    public ChunkGrid(Vector2i left)
    {

    }
}
