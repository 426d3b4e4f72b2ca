/*
 * Seeds small ore clusters by replacing Stone around random points. Each of countPerChunk attempts
 * that passes the percentage roll picks a point in a region that starts a quarter chunk in and
 * reaches into the following chunks. It also picks a height from minHeight to maxHeight - 1 and
 * then fills a diamond of radius 1 to 3.
 */
using System;
using UnityEngine;

public class OreGenerator : DecorationGenerator
{
    /// <summary>
    /// 設置する鉱石
    /// </summary>
    private BlockType oreType;

    /// <summary>
    /// 設置可能の最低高度
    /// </summary>
    private int minHeight = 1;

    /// <summary>
    /// 設置可能の最大高度
    /// </summary>
    private int maxHeight = 100;

    /// <summary>
    /// 一つのチャンクあたりの鉱石の密度
    /// </summary>
    private int countPerChunk = 5;

    /// <summary>
    /// 鉱石が生成する確率
    /// </summary>
    private int probabilityPercentage = 100;

    public OreGenerator(BlockType oreType, int minHeight, int maxHeight, int count, int probabilityPercentage)
    {
        this.oreType = oreType;
        this.minHeight = minHeight;
        this.maxHeight = maxHeight;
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
        int blockX = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X / 4;
        int blockZ = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z / 4;

        // 確率に基づくジェネレートの判定
        for (int i = 0; i < countPerChunk; i++)
        {
            // At 100 percent or more the roll is skipped and no draw is taken.
            if (probabilityPercentage >= 100 || rand.Next(100) < probabilityPercentage)
            {
                // With 16-wide chunks, offsets run from 4 to 27 past the chunk start.
                int posX = blockX + rand.Next(Chunk.SIZE_X * 3 / 2);
                int posZ = blockZ + rand.Next(Chunk.SIZE_Z * 3 / 2);
                int posY = rand.Next(minHeight, maxHeight);

                // 鉱石の塊の大きさ
                int oreSize = 1 + rand.Next(3);

                // The three loops cover cells whose absolute offsets sum to at most oreSize: 7
                // cells for size 1, 25 for size 2 and 63 for size 3. The outer offset moves Y, the
                // middle one Z and the inner one X.
                for (int x = -oreSize; x <= oreSize; x++)
                {
                    // Vertical levels below 2 are skipped.
                    if (posY + x < 2) { continue; }
                    int ySize = oreSize - Mathf.Abs(x);
                    for (int y = -ySize; y <= ySize; y++)
                    {
                        int zSize = ySize - Mathf.Abs(y);
                        for (int z = -zSize; z <= zSize; z++)
                        {
                            BlockType blockType = World.instance.map.GetBlockType(posX + z, posY + x, posZ + y);
                            // Only Stone is replaced, so clusters that touch air or other blocks
                            // come out partial.
                            if (blockType == BlockType.Stone)
                            {
                                World.instance.map.SetBlockType(posX + z, posY + x, posZ + y, oreType);
                            }
                        }
                    }
                }
            }
        }
    }
}
