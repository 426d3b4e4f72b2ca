/*
 * Holds a fixed grid of chunks, chunkRectWidthX by chunkRectWidthZ, together with the rectangle of
 * world chunk coordinates it covers, which is set from a center chunk. A world block maps to chunk
 * block >> 4 and local index block & 15. Every per-block accessor goes through GetChunkOfBlock,
 * which returns null outside the height range or the rectangle, and each accessor then falls back
 * to a default: no chunk, Air, 0, or light 15. Meshing, ticking and random spawns run only on the
 * inner cells, skipping the outer ring of the grid.
 */
using System.Collections.Generic;

// The rectangle of chunks around the player, addressed by world block and chunk coordinates.
public class Map
{
    public int chunkBlockCountX = Chunk.SIZE_X;
    public int chunkBlockCountZ = Chunk.SIZE_Z;
    public int maxHeight = Chunk.SIZE_Y;

    public int chunkRectWidthX;
    public int chunkRectWidthZ;
    /// <summary>
    /// The rectangle in chunk coordinates: the minimum is inclusive and the maximum exclusive, as
    /// tested by IsChunkExist.
    /// </summary>
    public int chunkRectMinX;
    public int chunkRectMinZ;
    public int chunkRectMaxX;
    public int chunkRectMaxZ;
    public int chunkRectMinBlockX;
    public int chunkRectMinBlockZ;
    public int chunkRectMaxBlockX;
    public int chunkRectMaxBlockZ;

    public Queue<Chunk> chunksNeedToMesh = new Queue<Chunk>();

    private Chunk[,] chunks;
    /// <summary>
    /// Cleared and refilled by GenMesh on each call.
    /// </summary>
    private List<Chunk> chunksToRemesh = new List<Chunk>();

    public Map(int chunkRectWidthX, int chunkRectWidthZ)
    {
        this.chunkRectWidthX = chunkRectWidthX;
        this.chunkRectWidthZ = chunkRectWidthZ;
    }

    #region Rectangle
    private void SetRect(int centerChunkX, int centerChunkZ)
    {
        // The minimum sits half a width below the center. For example, width 9 with center 10
        // gives chunks 6 to 14; with width 8 it gives 6 to 13, and the center is the cell just
        // past the middle.
        chunkRectMinX = centerChunkX - (chunkRectWidthX >> 1);
        chunkRectMinZ = centerChunkZ - (chunkRectWidthZ >> 1);
        chunkRectMaxX = chunkRectMinX + chunkRectWidthX;
        chunkRectMaxZ = chunkRectMinZ + chunkRectWidthZ;
    }

    public void InitializeGridChunks(int centerChunkX, int centerChunkZ)
    {
        SetRect(centerChunkX, centerChunkZ);
        // Creates the grid and one chunk per cell at world chunk coordinates min + x, min + z.
        chunks = new Chunk[chunkRectWidthX, chunkRectWidthZ];
        for (int x = 0; x < chunkRectWidthX; x++)
        {
            for (int z = 0; z < chunkRectWidthZ; z++)
            {
                chunks[x, z] = new Chunk(chunkRectMinX + x, chunkRectMinZ + z);
            }
        }
    }

    public void ResetMapCenter(int centerChunkX, int centerChunkZ)
    {
        SetRect(centerChunkX, centerChunkZ);
        // The existing Chunk objects are reused, each reset and given its new position, so
        // InitializeGridChunks must have run first.
        for (int x = 0; x < chunkRectWidthX; x++)
        {
            for (int z = 0; z < chunkRectWidthZ; z++)
            {
                chunks[x, z].Reset();
                chunks[x, z].SetPos(chunkRectMinX + x, chunkRectMinZ + z);
            }
        }
    }

    public int GetChunkRectCenterX()
    {
        return chunkRectMinX + (chunkRectWidthX >> 1);
    }

    public int GetChunkRectCenterZ()
    {
        return chunkRectMinZ + (chunkRectWidthZ >> 1);
    }

    public Chunk GetRectLocalChunk(int localX, int localZ)
    {
        return chunks[localX, localZ];
    }

    public void SetRectLocalChunk(Chunk chunk, int localX, int localZ)
    {
        chunks[localX, localZ] = chunk;
    }

    public bool IsChunkExist(int chunkX, int chunkZ)
    {
        return chunkX >= chunkRectMinX && chunkX < chunkRectMaxX && chunkZ >= chunkRectMinZ && chunkZ < chunkRectMaxZ;
    }

    // locked: the streaming thread moves the grid and the rect under the same lock (World)
    public Chunk GetChunk(int chunkX, int chunkZ)
    {
        lock (this)
        {
            // Converts world chunk coordinates to grid indices by subtracting the minimum. For
            // example, with minimum 6, chunk 8 sits at cell 2.
            return IsChunkExist(chunkX, chunkZ) ? chunks[chunkX - chunkRectMinX, chunkZ - chunkRectMinZ] : null;
        }
    }

    private List<Chunk> GetChunks(int minX, int minZ, int maxX, int maxZ)
    {
        List<Chunk> result = new List<Chunk>();
        // Upper bounds are exclusive, and chunks outside the rectangle are dropped; each lookup
        // takes the lock on its own.
        for (int x = minX; x < maxX; x++)
        {
            for (int z = minZ; z < maxZ; z++)
            {
                Chunk chunk = GetChunk(x, z);
                if (chunk != null)
                {
                    result.Add(chunk);
                }
            }
        }
        return result;
    }

    public List<Chunk> GetAllChunks()
    {
        return GetChunks(chunkRectMinX, chunkRectMinZ, chunkRectMaxX, chunkRectMaxZ);
    }

    // the outer ring has no neighbours to mesh against, so it is never shown
    public List<Chunk> GetAllVisibleChunks()
    {
        return GetChunks(chunkRectMinX + 1, chunkRectMinZ + 1, chunkRectMaxX - 1, chunkRectMaxZ - 1);
    }

    // the boss stage is the 8x8 chunks -4..3 around the origin, walled by its outer ring
    public List<Chunk> GetAllChunksInBossStage()
    {
        // This covers chunks -4 to 3 on each axis, 64 chunks at most, fewer when some lie outside
        // the rectangle.
        return GetChunks(-4, -4, 4, 4);
    }

    public List<Chunk> GetAllVisibleChunksInBossStage()
    {
        // This covers chunks -3 to 2 on each axis, the 36 chunks inside the boss stage's outer
        // ring.
        return GetChunks(-3, -3, 3, 3);
    }
    #endregion

    #region Blocks
    private Chunk GetChunkOfBlock(int x, int y, int z)
    {
        // A y value outside 0 to maxHeight - 1 gives no chunk. The shift works on negatives too:
        // block -3 falls in chunk -1, and -3 & 15 gives local 13.
        return (y < 0 || y >= maxHeight) ? null : GetChunk(x >> 4, z >> 4);
    }

    public bool IsBlockExist(float x, float y, float z)
    {
        return GetChunkOfBlock(MathHelper.FastFloor(x), MathHelper.FastFloor(y), MathHelper.FastFloor(z)) != null;
    }

    public Block GetBlock(float x, float y, float z)
    {
        int bx = MathHelper.FastFloor(x), by = MathHelper.FastFloor(y), bz = MathHelper.FastFloor(z);
        Chunk chunk = GetChunkOfBlock(bx, by, bz);
        // For example, block x 37 is chunk 2, local 5.
        return chunk == null ? null : chunk.GetBlock(bx & 15, by, bz & 15);
    }

    public BlockType GetBlockType(float x, float y, float z)
    {
        int bx = MathHelper.FastFloor(x), by = MathHelper.FastFloor(y), bz = MathHelper.FastFloor(z);
        Chunk chunk = GetChunkOfBlock(bx, by, bz);
        return chunk == null ? BlockType.Air : chunk.GetBlockType(bx & 15, by, bz & 15);
    }

    public void SetBlockType(float x, float y, float z, BlockType type)
    {
        int bx = MathHelper.FastFloor(x), by = MathHelper.FastFloor(y), bz = MathHelper.FastFloor(z);
        Chunk chunk = GetChunkOfBlock(bx, by, bz);
        if (chunk != null)
        {
            chunk.SetBlockType(bx & 15, by, bz & 15, type);
        }
    }

    public int GetBlockMetaData(float x, float y, float z)
    {
        int bx = MathHelper.FastFloor(x), by = MathHelper.FastFloor(y), bz = MathHelper.FastFloor(z);
        Chunk chunk = GetChunkOfBlock(bx, by, bz);
        return chunk == null ? 0 : chunk.GetBlockMetaData(bx & 15, by, bz & 15);
    }

    public void SetBlockMetaData(float x, float y, float z, int data)
    {
        int bx = MathHelper.FastFloor(x), by = MathHelper.FastFloor(y), bz = MathHelper.FastFloor(z);
        Chunk chunk = GetChunkOfBlock(bx, by, bz);
        if (chunk != null)
        {
            chunk.SetBlockMetaData(bx & 15, by, bz & 15, data);
        }
    }

    // A block next to a dug one: removed when it can't stay without it (a cactus on it, the other half of a bed...).
    public void SetBlockAfterDigging(int x, int y, int z, BlockFromDirection direction)
    {
        Chunk chunk = GetChunkOfBlock(x, y, z);
        if (chunk == null)
        {
            return;
        }
        Block block = chunk.GetBlock(x & 15, y, z & 15);
        // Only a conversion to Air removes the block, and the chunk is then marked for a mesh
        // rebuild.
        if (block.ConvertAfterDiggingAround(direction, chunk.GetBlockMetaData(x & 15, y, z & 15)) == DiggingConvertType.Air)
        {
            MonoInstance<World>.instance.blockRemover.RemoveBlockAt(x, y, z);
            chunk.markedUpdate = true;
        }
    }

    public void MarkBlockUpdate(int x, int y, int z)
    {
        Chunk chunk = GetChunkOfBlock(x, y, z);
        if (chunk != null)
        {
            chunk.markedUpdate = true;
        }
    }

    public int GetHeight(int x, int z)
    {
        // Height and biome skip the y check, and the height is 0 outside the rectangle.
        Chunk chunk = GetChunk(x >> 4, z >> 4);
        return chunk == null ? 0 : chunk.GetHeight(x & 15, z & 15);
    }

    public int GetPrecipitationHeight(int x, int z)
    {
        Chunk chunk = GetChunk(x >> 4, z >> 4);
        return chunk == null ? 0 : chunk.GetPrecipitationHeight(x & 15, z & 15);
    }

    public int GetBiomeAt(int x, int z)
    {
        Chunk chunk = GetChunk(x >> 4, z >> 4);
        // Outside the rectangle the plain biome's id is returned.
        return chunk == null ? Biome.plain.id : chunk.GetBiomeAt(x & 15, z & 15);
    }
    #endregion

    #region Light
    public byte GetSkyLight(int x, int y, int z)
    {
        Chunk chunk = GetChunkOfBlock(x, y, z);
        return chunk == null ? (byte)0 : chunk.GetSkyLight(x & 15, y, z & 15);
    }

    public void SetSkyLight(int x, int y, int z, int light)
    {
        Chunk chunk = GetChunkOfBlock(x, y, z);
        if (chunk != null)
        {
            // The byte cast keeps only the low 8 bits of light.
            chunk.SetSkyLight(x & 15, y, z & 15, (byte)light);
        }
    }

    public byte GetBlockLight(int x, int y, int z)
    {
        Chunk chunk = GetChunkOfBlock(x, y, z);
        return chunk == null ? (byte)0 : chunk.GetBlockLight(x & 15, y, z & 15);
    }

    public void SetBlockLight(int x, int y, int z, int light)
    {
        Chunk chunk = GetChunkOfBlock(x, y, z);
        if (chunk != null)
        {
            chunk.SetBlockLight(x & 15, y, z & 15, (byte)light);
        }
    }

    public int GetBlockLightValue(float x, float y, float z)
    {
        int bx = MathHelper.FastFloor(x), by = MathHelper.FastFloor(y), bz = MathHelper.FastFloor(z);
        Chunk chunk = GetChunkOfBlock(bx, by, bz);
        // Unlike the sky and block light getters, which return 0 outside, this one returns full
        // light 15 there.
        return chunk == null ? 15 : chunk.GetLightValue(bx & 15, by, bz & 15);
    }

    public void MarkBlockLightDirt(int x, int y, int z)
    {
        Chunk chunk = GetChunkOfBlock(x, y, z);
        if (chunk != null)
        {
            // The flag is read and cleared by GenMesh.
            chunk.isLightDirt = true;
        }
    }
    #endregion

    #region Updates
    // Rebuilds at once the meshes of the shown chunks whose blocks or light changed.
    public void GenMesh(World world)
    {
        // Returning here leaves the flags set, so the marked chunks are rebuilt on a later call.
        if (!world.isLoaded || world.IsBackgroundThreadWorking)
        {
            return;
        }
        chunksToRemesh.Clear();
        // Only inner cells are checked, so flags on outer-ring chunks are left set.
        for (int x = 1; x < chunkRectWidthX - 1; x++)
        {
            for (int z = 1; z < chunkRectWidthZ - 1; z++)
            {
                Chunk chunk = chunks[x, z];
                if (chunk.markedUpdate || chunk.isLightDirt)
                {
                    // The flags are cleared before meshing, so changes made after this point mark
                    // the chunk again for the next call.
                    chunk.markedUpdate = false;
                    chunk.isLightDirt = false;
                    chunk.needGenMesh = true;
                    chunksToRemesh.Add(chunk);
                }
            }
        }
        if (chunksToRemesh.Count == 0)
        {
            return;
        }
        // Meshes for the whole batch are generated first, then each chunk's game object is rebuilt
        // from its chunk.
        world.meshGenerator.GenerateMeshes(chunksToRemesh);
        for (int i = 0; i < chunksToRemesh.Count; i++)
        {
            chunksToRemesh[i].chunkGameObject.CreateFromChunk(chunksToRemesh[i]);
        }
    }

    public void UpdateTick(World world)
    {
        for (int x = 1; x < chunkRectWidthX - 1; x++)
        {
            for (int z = 1; z < chunkRectWidthZ - 1; z++)
            {
                chunks[x, z].UpdateTick(world);
            }
        }
    }

    public void RandomUpdateTick(World world)
    {
        for (int x = 1; x < chunkRectWidthX - 1; x++)
        {
            for (int z = 1; z < chunkRectWidthZ - 1; z++)
            {
                chunks[x, z].RandomUpdateTick(world);
            }
        }
    }

    // one try a frame, in a random shown chunk
    public void SpawnMonster(World world)
    {
        Chunk chunk;
        if (world.isInBossStage)
        {
            // In the boss stage the chunk is looked up by world chunk coordinates, and GetChunk
            // gives null outside the rectangle, so no spawn is tried that frame.
            chunk = GetChunk(world.worldRandom.Next(-3, 3), world.worldRandom.Next(-3, 3));
        }
        else
        {
            // Otherwise a grid index is picked, offset by one so it lands in the inner cells.
            chunk = chunks[1 + world.worldRandom.Next(chunkRectWidthX - 2), 1 + world.worldRandom.Next(chunkRectWidthZ - 2)];
        }
        if (chunk != null)
        {
            chunk.SpawnMonster(world);
        }
    }

    public void SaveDirtChunks()
    {
        // Only chunks whose blocks changed are handed to ChunkProvider to save.
        List<Chunk> dirtChunks = GetAllChunks().FindAll(chunk => chunk.isBlockDirty);
        MonoInstance<ChunkProvider>.instance.SaveChunks(dirtChunks, false);
    }
    #endregion
}
