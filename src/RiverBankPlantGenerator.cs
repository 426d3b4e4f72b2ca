/*
 * Grows square patches of a plant block, stacked up to maxHeight tall, on dirt or grass below a
 * height limit. The patch size is drawn once per Decorate call and shared by all patches in that
 * chunk. Each attempt that passes the roll picks a center half a chunk in and requires its surface
 * to be between 49 and maxHeightOnSurface. Each column of the square is then checked and filled on
 * its own.
 */
using UnityEngine;

public class RiverBankPlantGenerator : DecorationGenerator
{
    /// <summary>
    /// 植物のブロックのタイプ
    /// </summary>
    private BlockType blockType;

    /// <summary>
    /// 生成する植物の正方範囲の最小値
    /// </summary>
    private int minSize;

    /// <summary>
    /// 生成する植物の正方範囲の最大値
    /// </summary>
    private int maxSize;

    /// <summary>
    /// 植物の高さ
    /// </summary>
    private int maxHeight;

    /// <summary>
    /// 土のブロックが高度がそれより上部には植物を生成しない
    /// </summary>
    private int maxHeightOnSurface;

    /// <summary>
    /// 一つのチャンクあたりの植物の密度
    /// </summary>
    private int countPerChunk = 10;

    /// <summary>
    /// 植物が生成する確率
    /// </summary>
    private int probabilityPercentage = 30;

    public RiverBankPlantGenerator(BlockType blockType, int minSize, int maxSize, int maxHeight, int maxHeightOnSurface, int count, int probabilityPercentage)
    {
        this.blockType = blockType;
        this.minSize = minSize;
        this.maxSize = maxSize;
        this.maxHeight = maxHeight;
        this.maxHeightOnSurface = maxHeightOnSurface;
        this.countPerChunk = count;
        this.probabilityPercentage = probabilityPercentage;
    }

    /// <summary>
    /// "GenerateTask"タスクでデコレーションを生成
    /// </summary>
    /// <param name="chunk"></param>
    /// <param name="rand"></param>
    public override void Decorate(Chunk chunk, System.Random rand)
    {
        int blockX = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X / 2;
        int blockZ = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z / 2;

        // 生成する範囲をランダムで決める
        int size = rand.Next(minSize, maxSize) / 2;

        // size above is rand.Next(minSize, maxSize), which gives minSize to maxSize - 1, then
        // halved. With 4 and 9, size is 2 to 4.
        for (int i = 0; i < countPerChunk; i++)
        {
            // 確率に基づく生成
            if (rand.Next(100) >= probabilityPercentage) { continue; }

            int posX = blockX + rand.Next(Chunk.SIZE_X);
            int posZ = blockZ + rand.Next(Chunk.SIZE_Z);
            int posY = World.instance.map.GetPrecipitationHeight(posX, posZ);

            // 生成範囲を調整
            if (posY > maxHeightOnSurface || posY < 49) { continue; }

            // 正方の領域を生成
            for (int x = -size; x < size; x++)
            {
                // Offsets run from -size to size - 1, so size 3 gives a 6 by 6 patch that is
                // off-center by one.
                int xPos = posX + x;
                for (int z = -size; z < size; z++)
                {
                    int zPos = posZ + z;

                    int yPos = World.instance.map.GetPrecipitationHeight(xPos, zPos);

                    // 生成範囲を調整
                    if (yPos > maxHeightOnSurface)
                    {
                        // Columns check only the upper limit; the floor of 49 applies only to the
                        // center.
                        continue;
                    }
                    
                    BlockType startType = World.instance.map.GetBlockType(xPos, yPos - 1, zPos);

                    // 生成する植物の基準を安定させるため
                    // 土または草以外には生成しない
                    if (startType != BlockType.Dirt && startType != BlockType.GrassLand) { continue; }

                    // 植物の生成
                    for (int dy = 0; dy < maxHeight; dy++)
                    {
                        int plantY = yPos + dy;
                        BlockType block = World.instance.map.GetBlockType(xPos, plantY, zPos);

                        // Occupied cells are skipped, but the stack keeps going, so the plant can
                        // resume above an obstacle within maxHeight.
                        if (block == BlockType.Nothing)
                        {
                            World.instance.map.SetBlockType(xPos, plantY, zPos, blockType);
                        }
                    }
                }
            }
        }
    }

}
