/*
 * Flowing water that, on each tick, either decays, settles into still water, or spreads. It also
 * gives a flow direction for rendering. The block's metadata is its water level, counting down
 * from the maxDecay it inherits from BlockWaterStill. UpdateTick first looks for a feeding
 * neighbour; with none, the level drops by one. It then counts source neighbours; two or more turn
 * it into WaterStill. Otherwise it fills the block below at full level, and only when below is
 * blocked or already water does it spread at one level lower into the cells in directions.
 */
using UnityEngine;


public class BlockWaterFlow : BlockWaterStill
{
    public BlockWaterFlow(BlockType type) : base(type) { }
    public BlockWaterFlow(BlockType type, DiggingType material) : base(type, material) { }

    /// <summary>
    /// Classifies a cell for downward flow. Outside the map, solid, glass or entity-colliding is
    /// Forbid, still or source water is None, lava is Stone, and anything else is Override. Flowing
    /// water therefore counts as Override here, so the caller checks its level itself.
    /// </summary>
    protected BlockWaterStill.OccupyType IsBlockWaterCanFlowTo(Map map, Vector3i pos)
    {
        if (!map.IsBlockExist(pos.x, pos.y, pos.z))
        {
            return BlockWaterStill.OccupyType.Forbid;
        }
        else
        {
            var block = map.GetBlock(pos.x, pos.y, pos.z);
            if (block.IsSolid() || block.type == BlockType.Glass ||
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

    /// <summary>
    /// Always true, so UpdateTick runs every tick for as long as the water exists.
    /// </summary>
    public override bool NeedUpdate()
    {
        return true;
    }

    public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
    {
        // Chunk indices are shifted by the chunk size bits to turn chunk-local x and z into world
        // coordinates; y is already global.
        int worldX = (chunk.chunkX << Chunk.SIZE_X_BITS) + x;
        int worldY = y;
        int worldZ = (chunk.chunkZ << Chunk.SIZE_Z_BITS) + z;
        var blockPos = new Vector3i(worldX, worldY, worldZ);
        int metaData = chunk.GetBlockMetaData(x, y, z);

        int surroundCount = 0;
        // Water directly above feeds this block whatever its level.
        if (y < 126)
        {
            var topBlock = chunk.GetBlockType(x, y + 1, z);
            if (topBlock == BlockType.WaterStill || topBlock == BlockType.WaterFlow || topBlock == BlockType.Water)
            {
                surroundCount += 1;
            }
        }
        // A side neighbour feeds this block if it is still water, or flowing water with a higher
        // level. A cell outside the map also counts, so water at the map edge never drains. The
        // loop stops at the first feed.
        for (int i = 0; i < directions.Length; i++)
        {
            Vector3i neighborPos = blockPos + directions[i];
            if (world.map.IsBlockExist(neighborPos.x, neighborPos.y, neighborPos.z))
            {
                var neiType = world.map.GetBlockType(neighborPos.x, neighborPos.y, neighborPos.z);
                if (neiType == BlockType.WaterStill)
                {
                    surroundCount += 1;
                }
                if (neiType == BlockType.WaterFlow && world.map.GetBlockMetaData(neighborPos.x, neighborPos.y, neighborPos.z) > metaData)
                {
                    surroundCount += 1;
                }
                if (surroundCount > 0)
                {
                    break;
                }
            }
            else
            {
                surroundCount += 1;
            }
        }

        // With nothing feeding it, the water shrinks by one level; for example, 3 becomes 2, while
        // 1 would reach 0 and turns into air with its metadata cleared.
        if (surroundCount == 0)
        {
            if (metaData - 1 < 1)
            {
                //删除自己
                chunk.SetBlockType(x, y, z, BlockType.Air);
                chunk.SetBlockMetaData(x, y, z, 0);
            }
            else
            {
                chunk.SetBlockMetaData(x, y, z, metaData - 1);
            }
            chunk.markedUpdate = true;
            return;
        }
        // A second count finds source water (Water or WaterStill) above and beside. Two or more
        // sources make this block still water, so flowing water between two sources fills in.
        int sourceSurroundCount = 0;
        if (y < world.map.maxHeight - 1)
        {
            var topBlock = chunk.GetBlockType(x, y + 1, z);
            sourceSurroundCount = sourceSurroundCount + ((topBlock == BlockType.Water || topBlock == BlockType.WaterStill) ? 1 : 0);
        }
        for (int i = 0; i < directions.Length; i++)
        {
            Vector3i neighborPos = blockPos + directions[i];
            if (world.map.IsBlockExist(neighborPos.x, neighborPos.y, neighborPos.z))
            {
                var neiType = world.map.GetBlockType(neighborPos.x, neighborPos.y, neighborPos.z);
                sourceSurroundCount = sourceSurroundCount + ((neiType == BlockType.Water || neiType == BlockType.WaterStill) ? 1 : 0);
            }
            // Counting stops once two sources are found, which is enough to decide.
            if (sourceSurroundCount > 1)
            {
                break;
            }
        }
        if (sourceSurroundCount > 1)
        {
            chunk.SetBlockType(x, y, z, BlockType.WaterStill);
            // OnBlockAdd on the new still block resets its metadata to maxDecay.
            chunk.GetBlock(x, y, z).OnBlockAdd(MonoInstance<World>.instance, worldX, worldY, worldZ);
            chunk.markedUpdate = true;
            return;
        }
        else
        {
            // Falling takes priority; sideways spreading happens only when the cell below cannot
            // be entered or is already still water.
            OccupyType canDown = IsBlockWaterCanFlowTo(world.map, blockPos + Vector3i.Down);
            if (canDown == OccupyType.Override)
            {
                // A full-level (maxDecay) flowing block below is left alone, so an existing
                // falling column is not rewritten each tick. Any other content is replaced, and
                // falling water always arrives at full level instead of losing one.
                if (!(chunk.GetBlockType(x, y - 1, z) == BlockType.WaterFlow &&
                      chunk.GetBlockMetaData(x, y - 1, z) >= maxDecay))
                {
                    world.blockRemover.RemoveBlockAt(blockPos.x, blockPos.y - 1, blockPos.z, true);
                    chunk.SetBlockType(x, y - 1, z, BlockType.WaterFlow);
                    chunk.SetBlockMetaData(x, y - 1, z, maxDecay);
                    chunk.markedUpdate = true;
                }
            }
            else if (canDown == OccupyType.Stone)
            {
                // Lava below turns into stone; this water block stays as it is.
                chunk.SetBlockType(x, y - 1, z, BlockType.Stone);
                chunk.markedUpdate = true;
            }
            else if (canDown == OccupyType.Forbid || canDown == OccupyType.None)
            {
                if (metaData >= 2) // 至少为2才不会产生无限水，流水量如果大于1，下一层会产生一水量为1的水
                {
                    // Each neighbour gets metaData - 1, and IsBlockWaterCanOccupy lets it
                    // overwrite only flowing water with a lower level. For example, at level 4 it
                    // writes 3 into air or into flow at 1 or 2, but not into flow at 3.
                    for (int i = 0; i < directions.Length; i++)
                    {
                        Vector3i neiblockPos = blockPos + directions[i];
                        canDown = IsBlockWaterCanOccupy(world.map, neiblockPos, metaData - 1);
                        if (canDown == OccupyType.Override)
                        {
                            world.blockRemover.RemoveBlockAt(neiblockPos.x, neiblockPos.y, neiblockPos.z, true); // 不影响数据网格
                            world.map.SetBlockType(neiblockPos.x, neiblockPos.y, neiblockPos.z, BlockType.WaterFlow);
                            world.map.SetBlockMetaData(neiblockPos.x, neiblockPos.y, neiblockPos.z, metaData - 1);
                            // The neighbour may lie in another chunk, so that chunk is looked up
                            // from world coordinates before it is flagged.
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
    }

    /// <summary>
    /// Returns a unit vector. Water above makes it point straight down. Otherwise each horizontal
    /// water neighbour adds its offset times (its level minus this level), so the vector leans
    /// toward higher neighbours. For example, a west neighbour at 5 with self at 3 adds (-2,0,0),
    /// which gives (-1,0,0). Equal levels sum to zero, and Normalize leaves a zero vector as zero.
    /// </summary>
    public Vector3 GetFlowDirection(Map map, int worldX, int worldY, int worldZ)
    {
        Vector3 flow = Vector3.zero;

        int metaData = map.GetBlockMetaData(worldX, worldY, worldZ);
        if (map.IsBlockExist(worldX, worldY + 1, worldZ))
        {
            var type = map.GetBlockType(worldX, worldY + 1, worldZ);
            if (type == BlockType.WaterFlow || type == BlockType.WaterStill)
            {
                return new Vector3(0.0f, -1.0f, 0.0f);
            }
        }

        // d walks -x, -z, +x and +z in that order.
        for (int d = 0; d < 4; ++d)
        {
            int neighborX = worldX;
            int neighborZ = worldZ;
            if (d == 0)
            {
                neighborX = worldX - 1;
            }
            if (d == 1)
            {
                neighborZ = worldZ - 1;
            }
            if (d == 2)
            {
                neighborX = neighborX + 1;
            }
            if (d == 3)
            {
                neighborZ = neighborZ + 1;
            }
            if (!map.IsBlockExist(neighborX, worldY, neighborZ))
            {
                continue;
            }
            var type = map.GetBlockType(neighborX, worldY, neighborZ);
            if (type == BlockType.WaterFlow || type == BlockType.WaterStill)
            {
                int neighborMeta = map.GetBlockMetaData(neighborX, worldY, neighborZ);
                int decayDiff = 0;
                //水流的衰减量越大，互相的影响越大
                decayDiff = neighborMeta - metaData;
                flow += new Vector3((neighborX - worldX) * decayDiff, 0.0f, (neighborZ - worldZ) * decayDiff);
            }
        }
        flow.Normalize();
        return flow;
    }

    public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
    {
        meshGenerator.AddWaterFlow(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
    }

    /// <summary>
    /// Flowing water gives no item; -1 is the same no-item value BlockWheat uses.
    /// </summary>
    public override int GetDropItem(int metaData)
    {
        return -1;
    }
}
