/*
 * Bush drawn as crossed faces whose metadata goes from 0 to 1 on random updates; only at 1 does it
 * add berries as an extra drop. It sits only on grassland or dirt below, turns to air for the Down
 * direction, and its box is inset 0.1 on the sides and 0.9 tall.
 */
using UnityEngine;

public class BlockBerryTree : Block {
    public BlockBerryTree(BlockType type) : base(type) { }
    public BlockBerryTree(BlockType type, DiggingType material) : base(type, material) { }

    private float[] berryTreeAABBOffset = new float[]{0.1f, 0f, 0.1f, 0.9f, 0.9f, 0.9f};

    public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight) {
        int metaData = chunk.GetBlockMetaData(x, y, z);
        meshGenerator.AddCrossFace(chunk, this.type, blockX, blockY, blockZ, x, y, z, blockLight, metaData);
    }

    public override float[] GetAABBOffset(int metaData) {
        return berryTreeAABBOffset;
    }

    public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData) {
        if (direction == BlockFromDirection.Down) {
            return DiggingConvertType.Air;
        }
        return DiggingConvertType.None;
    }

    public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction) {
        if (direction == BlockFromDirection.Down) {
            if (attachBlock.type == BlockType.GrassLand || attachBlock.type == BlockType.Dirt) {
                return true;
            }
        }
        return false;
    }

    public override bool NeedRandomUpdate() {
        return true;
    }

    public override void UpdateTick(World world, Chunk chunk, int x, int y, int z) {
        // Metadata above 0 is final, so later ticks return at once. Next(5) yields 0 to 4, so each
        // random tick has a 1-in-5 chance; markedUpdate then flags the chunk after the metadata
        // change.
        if (chunk.GetBlockMetaData(x, y, z) > 0) return;
        if (world.worldRandom.Next(5) != 0) return;
        chunk.SetBlockMetaData(x, y, z, 1);
        chunk.markedUpdate = true;
    }

    public override int GetExtraDropItem(int metaData) {
        if (metaData != 1) { return -1; }
        return Item.berries.id;
    }
}
