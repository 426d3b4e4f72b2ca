/*
 * Lily pad drawn as a flat plane, placeable only on top of source water, and removed when the
 * water under it is dug.
 */
using UnityEngine;


public class BlockWaterLilyPad : Block
{
    public BlockWaterLilyPad(BlockType type) : base(type) { }
    public BlockWaterLilyPad(BlockType type, DiggingType material) : base(type, material) { }

    public override void GenBlockMesh(MeshGenerator meshGenerator, Map map,
                                      int blockX, int blockY, int blockZ,
                                      Chunk chunk, int x, int y, int z, byte blockLight)
    {
        meshGenerator.AddPlane(chunk, blockX, blockY, blockZ,
                               x, y, z, type, -0.1f, true, blockLight);
    }

    /// <summary>
    /// Same rule as the water lily: allowed only when attached downward to Water.
    /// </summary>
    public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
    {
        if (direction == BlockFromDirection.Down && attachBlock.type == BlockType.Water)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Digging in any other direction around the pad leaves it unchanged.
    /// </summary>
    public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData)
    {
        if (direction == BlockFromDirection.Down)
        {
            //当挖掘睡莲底部的水时，挖掉此睡莲
            return DiggingConvertType.Air;
        }
        return DiggingConvertType.None;
    }
}
