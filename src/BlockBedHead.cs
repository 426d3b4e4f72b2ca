/*
 * Head half of a bed, matching BlockBedFeet in mesh, 0.6-high box, night skipping and placement
 * only on a solid block below. It differs in dropping nothing, so only the foot half yields an
 * item, and in its mirrored metadata-to-direction pairs for turning into air.
 */
using UnityEngine;

public class BlockBedHead : Block {
    public BlockBedHead(BlockType type) : base(type) { }
    public BlockBedHead(BlockType type, DiggingType material) : base(type, material) { }

    public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight) {
        meshGenerator.AddBed(chunk, this.type, blockX, blockY, blockZ, x, y, z, blockLight);
    }

    public override bool OnHit(AABB hitAABB) {
        MonoInstance<World>.instance.SkipNight();
        return true;
    }

    private float[] bedAABBOffset = new float[] { 0f, 0, 0f, 1f, 0.6f, 1f };

    public override float[] GetAABBOffset(int metaData) {
        return bedAABBOffset;
    }

    public override int GetDropItem(int metaData) {
        return -1;
    }

    public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData) {
        // Example: with metadata 1 the head converts for Forward while the foot converts for Back.
        if(metaData == 1 && direction == BlockFromDirection.Forward ||
           metaData == 2 && direction == BlockFromDirection.Back ||
           metaData == 3 && direction == BlockFromDirection.Right || 
           metaData == 4 && direction == BlockFromDirection.Left){
                return DiggingConvertType.Air;
        }
        return DiggingConvertType.None;
    }

    public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction) {
        if (direction == BlockFromDirection.Down && attachBlock.IsSolid()) {
            return true;
        }
        return false;
    }
}
