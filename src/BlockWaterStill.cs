/*
 * Still water, and the base class for flowing water, which shares OccupyType, maxDecay and
 * IsBlockWaterCanOccupy. Each tick it becomes a source (Water) when solid ground or source water
 * lies below and beside it. Otherwise it spreads, first down at full level, then into the cells in
 * directions at maxDecay - 1. Clicking it while holding an empty bucket picks it up and fills the
 * bucket.
 */
using UnityEngine;


public class BlockWaterStill : Block
{
    /// <summary>
    /// None means already water and left alone, Forbid means the cell cannot be entered, Override
    /// means it is replaced by flowing water, and Stone means lava there becomes stone.
    /// </summary>
    protected enum OccupyType
    {
        None,
        Forbid,
        Override,
        Stone
    }

    /// <summary>
    /// Full water level; flowing water counts down from it as it spreads and disappears after 1.
    /// </summary>
    public int maxDecay = 5;

    public BlockWaterStill(BlockType type) : base(type) { }
    public BlockWaterStill(BlockType type, DiggingType material) : base(type, material) { }

    /// <summary>
    /// Acts only when an empty bucket is held; otherwise it returns false and changes nothing. The
    /// hit position is shifted by the world's centerAxis to reach map coordinates before the block
    /// is removed. The next placed block type becomes WaterStill.
    /// </summary>
    public override bool OnHit(AABB hitAABB)
    {
        if (MonoInstance<World>.instance.handHolder.currentHoldItemId != Item.emptyBucket.id)
        {
            return false;
        }
        MonoInstance<AudioManager>.instance.PlayBlockWater();

        MonoInstance<World>.instance.handHolder.ChangeCurrentHoldItem(Item.waterBucket.id);
        Vector3i pos = (Vector3i)hitAABB.getPos();
        pos += MonoInstance<World>.instance.centerAxis;
        MonoInstance<World>.instance.blockRemover.RemoveBlockAt(pos.x, pos.y, pos.z, false);
        MonoInstance<World>.instance.blockAdder.ChangeCurrentBlockType(BlockType.WaterStill);
        return true;
    }

    /// <summary>
    /// Placed or converted still water starts at full level.
    /// </summary>
    public override void OnBlockAdd(World world, int worldX, int worldY, int worldZ)
    {
        world.map.SetBlockMetaData(worldX, worldY, worldZ, maxDecay);
    }

    /// <summary>
    /// Like IsBlockWaterCanFlowTo, but flowing water is checked first and is overwritten only when
    /// its level is strictly below metaData. For example, with metaData 4, flow at 3 is Override
    /// while flow at 4 or 5 is Forbid.
    /// </summary>
    protected OccupyType IsBlockWaterCanOccupy(Map map, Vector3i pos, int metaData)
    {
        if (!map.IsBlockExist(pos.x, pos.y, pos.z))
        {
            return OccupyType.Forbid;
        }
        else
        {
            var block = map.GetBlock(pos.x, pos.y, pos.z);
            if (block.type == BlockType.WaterFlow)
            {
                if (map.GetBlockMetaData(pos.x, pos.y, pos.z) < metaData)
                {
                    return OccupyType.Override;
                }
                else
                {
                    return OccupyType.Forbid;
                }
            }
            else if (block.IsSolid() || block.type == BlockType.Glass ||
                block.blockProperty.isCollideWithEntity)
            {
                return OccupyType.Forbid;
            }
            else if (block.type == BlockType.WaterStill || block.type == BlockType.Water)
            {
                return OccupyType.None;
            }
            else if (block.type == BlockType.LavaFlow || block.type == BlockType.LavaStill)
            {
                return OccupyType.Stone;
            }
            else
            {
                return OccupyType.Override;
            }
        }
    }

    public override bool NeedUpdate()
    {
        return true;
    }

    public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
    {
        int worldX = (chunk.chunkX << Chunk.SIZE_X_BITS) + x;
        int worldY = y;
        int worldZ = (chunk.chunkZ << Chunk.SIZE_Z_BITS) + z;
        var blockPos = new Vector3i(worldX, worldY, worldZ);

        bool canFlow = true;
        // At y 0 nothing below is checked, so the block can settle there.
        if (y > 0)
        {
            var belowType = chunk.GetBlockType(x, y - 1, z);
            canFlow = Block.IsSolid(belowType) || belowType == BlockType.Water || belowType == BlockType.WaterStill;
        }
        if (canFlow)
        {
            // Each neighbour inside the map must also be solid or source water; a cell outside the
            // map keeps the previous result. The loop stops at the first open side.
            for (int i = 0; i < directions.Length; i++)
            {
                Vector3i neighborPos = blockPos + directions[i];
                if (world.map.IsBlockExist(neighborPos.x, neighborPos.y, neighborPos.z))
                {
                    var type = world.map.GetBlockType(neighborPos.x, neighborPos.y, neighborPos.z);
                    canFlow = Block.IsSolid(type) || type == BlockType.Water || type == BlockType.WaterStill;
                }
                if (!canFlow)
                {
                    break;
                }
            }
        }

        // When fully enclosed, the block becomes the source type Water.
        if (canFlow)
        {
            chunk.SetBlockType(x, y, z, BlockType.Water);
            chunk.markedUpdate = true;
            return;
        }
        else
        {
            // Same downward check as flowing water but at maxDecay, so a full-level falling column
            // below is Forbid and is not rewritten.
            OccupyType canDown = IsBlockWaterCanOccupy(world.map, blockPos + Vector3i.Down, maxDecay);
            if (canDown == OccupyType.Override)
            {
                world.blockRemover.RemoveBlockAt(blockPos.x, blockPos.y - 1, blockPos.z, true);
                chunk.SetBlockType(x, y - 1, z, BlockType.WaterFlow);
                chunk.SetBlockMetaData(x, y - 1, z, maxDecay);
                chunk.markedUpdate = true;
            }
            else if (canDown == OccupyType.Stone)
            {
                chunk.SetBlockType(x, y - 1, z, BlockType.Stone);
                chunk.markedUpdate = true;
            }
            else if (canDown == OccupyType.Forbid || canDown == OccupyType.None)
            {
                // Unlike flowing water there is no minimum-level guard; each neighbour gets
                // maxDecay - 1, which is 4 with the default of 5.
                for (int i = 0; i < directions.Length; i++)
                {
                    Vector3i neiblockPos = blockPos + directions[i];
                    canDown = IsBlockWaterCanOccupy(world.map, neiblockPos, maxDecay - 1);
                    if (canDown == OccupyType.Override)
                    {
                        world.blockRemover.RemoveBlockAt(neiblockPos.x, neiblockPos.y, neiblockPos.z, true); // 不影响数据只影响网格
                        world.map.SetBlockType(neiblockPos.x, neiblockPos.y, neiblockPos.z, BlockType.WaterFlow);
                        world.map.SetBlockMetaData(neiblockPos.x, neiblockPos.y, neiblockPos.z, maxDecay - 1);
                        world.map.GetChunk(neiblockPos.x >> Chunk.SIZE_X_BITS, neiblockPos.z >> Chunk.SIZE_Z_BITS).markedUpdate = true;
                    }
                    else if (canDown == OccupyType.Stone)
                    {
                        world.map.SetBlockType(neiblockPos.x, neiblockPos.y, neiblockPos.z, BlockType.Stone);
                        world.map.GetChunk(neiblockPos.x >> Chunk.SIZE_X_BITS, neiblockPos.z >> Chunk.SIZE_Z_BITS).markedUpdate = true;
                    }
                }
            }
        }
    }

    public override void GenBlockMesh(MeshGenerator meshGenerator, Map map,
                                      int blockX, int blockY, int blockZ,
                                      Chunk chunk, int x, int y, int z, byte blockLight)
    {
        meshGenerator.AddWaterStill(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
    }

    /// <summary>
    /// Still water gives no item when removed.
    /// </summary>
    public override int GetDropItem(int metaData)
    {
        return -1;
    }
}
