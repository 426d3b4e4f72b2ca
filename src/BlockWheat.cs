/*
 * Wheat crop whose metadata is its growth stage, 0 to MAX_META_DATA. Growth runs in BlockCrop
 * using the two probability constants. The hitbox grows taller with each stage, and only a fully
 * grown plant gives extra yield.
 */
using UnityEngine;


public class BlockWheat : BlockCrop
{
    public const int MAX_META_DATA = 4;
    const int GROWTH_PROBABILITY = 180;
    const int GROWTH_WET_PROBABILITY = 150;
    public BlockWheat(BlockType type) : base(type, MAX_META_DATA, GROWTH_PROBABILITY, GROWTH_WET_PROBABILITY) { }
    public BlockWheat(BlockType type, DiggingType material) : base(type, material, MAX_META_DATA, GROWTH_PROBABILITY, GROWTH_WET_PROBABILITY) { }

    /// <summary>
    /// One row per growth stage; height rises from 0.2 at stage 0 to 0.9 at stage 4.
    /// </summary>
    static float[][] wheatAABBOffset = new float[][] { 
        new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.2f, 1.0f },
        new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.6f, 1.0f },
        new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.7f, 1.0f },
        new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.8f, 1.0f },
        new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.9f, 1.0f }
    };

    public override void GenBlockMesh(MeshGenerator meshGenerator, Map map,
                                      int blockX, int blockY, int blockZ,
                                      Chunk chunk, int x, int y, int z, byte blockLight)
    {
        meshGenerator.AddWheat(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
    }

    public override int GetDropQuantity(int metaData)
    {
        int quantity;
        if (metaData == MAX_META_DATA)
        {
            // Random.Range with ints excludes the upper bound, so a ripe plant drops 1, 2 or 3.
            quantity = Random.Range(1, 4);
        }
        else
        {
            quantity = 1;
        }
        return quantity;
    }

    /// <summary>
    /// Ripe wheat is an extra drop only at full growth; -1 means no extra item.
    /// </summary>
    public override int GetExtraDropItem(int metaData)
    {
        int item;
        if (metaData == MAX_META_DATA)
        {
            item = Item.ripeWheat.id;
        }
        else
        {
            item = -1;
        }
        return item;
    }

    public override float[] GetAABBOffset(int metaData)
    {
        // Stages outside the table return null instead of indexing past it.
        if (metaData < 0 || metaData > MAX_META_DATA)
        {
            return null;
        }
        else
        {
            return wheatAABBOffset[metaData];
        }
    }
}
