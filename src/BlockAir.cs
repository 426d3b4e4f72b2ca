/*
 * Air-like block kind whose only change from Block is dropping nothing: GetDropItem returns -1.
 */
using UnityEngine;

public class BlockAir : Block {
    public BlockAir(BlockType type) : base(type) { }
    public BlockAir(BlockType type, DiggingType material) : base(type, material) { }

    public override int GetDropItem(int metaData) {
        return -1;
    }
}
