/*
 * Cactus block that accepts placement only from below, onto sand or another block of its own type,
 * and converts to air whenever digging reports the Down direction; every other direction leaves it
 * unchanged.
 */
using UnityEngine;

public class BlockCactus : Block {
    public BlockCactus(BlockType type) : base(type) { }
    public BlockCactus(BlockType type, DiggingType material) : base(type, material) { }

    public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData) {
        if(direction == BlockFromDirection.Down){
            return DiggingConvertType.Air;
        }
        return DiggingConvertType.None;
    }

    public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction) {
        if (direction == BlockFromDirection.Down) {
            if (attachBlock.type == BlockType.Sand || attachBlock.type == type) {
                return true;
            }
        }
        return false;
    }
}
