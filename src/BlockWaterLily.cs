/*
 * Water lily drawn as crossed faces, with one fixed low hitbox, and placeable only on top of
 * source water.
 */
using UnityEngine;


public class BlockWaterLily : Block
{
    /// <summary>
    /// Read as min then max corners inside the block, it spans 0.1 to 0.9 across and 0 to 0.4 in
    /// height. The same array is returned for every metadata.
    /// </summary>
    private float[] waterLilyAABBOffset = new float[6] { 0.1f, 0.0f, 0.1f, 0.9f, 0.4f, 0.9f };
    public BlockWaterLily(BlockType type) : base(type) { }
    public BlockWaterLily(BlockType type, DiggingType material) : base(type, material) { }

    public override void GenBlockMesh(MeshGenerator meshGenerator, Map map,
                                      int blockX, int blockY, int blockZ,
                                      Chunk chunk, int x, int y, int z, byte blockLight)
    {
        meshGenerator.AddCrossFace(chunk, type, blockX, blockY, blockZ, x, y, z, blockLight, 0);
    }

    public override float[] GetAABBOffset(int metaData)
    {
        return waterLilyAABBOffset;
    }

    /// <summary>
    /// Only placement from above onto Water (not WaterStill or WaterFlow) is allowed.
    /// </summary>
    public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
    {
        if (direction == BlockFromDirection.Down && attachBlock.type == BlockType.Water)
        {
            return true;
        }
        return false;
    }
}
