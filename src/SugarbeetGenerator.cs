/*
 * Plants rectangular sugar beet fields on flat dirt or grass and turns the soil under each plant
 * into FarmLand. The field size is drawn once per Decorate call as size or size - 1 on each axis
 * and is shared by all fields in that chunk. Each attempt that passes the roll picks a corner and
 * checks that every cell has the same ground height with dirt or grass underneath. A snow cover
 * counts as part of the plant layer. Planting happens only after the whole field passes.
 */
using System;
using UnityEngine;

public class SugarbeetGenerator : DecorationGenerator
{
    /// <summary>
    /// 生成する植物の最大幅（半分のサイズ）
    /// </summary>
    private int size;

    /// <summary>
    /// 一つのチャンクあたりの植物の密度
    /// </summary>
    private int countPerChunk = 10;

    /// <summary>
    /// 植物が生成する確率
    /// </summary>
    private int probabilityPercentage = 30;

    public SugarbeetGenerator(int size, int count, int probabilityPercentage)
    {
        this.size = size;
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
        // 植物の形状の決定
        int sizeX = this.size - rand.Next(2);
        int sizeZ = this.size - rand.Next(2);
        // With 16-wide chunks, the corner falls 3 to 15 blocks into the chunk, and the field
        // extends sizeX - 1 further.
        int lx = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X / 4 - 1;
        int lz = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z / 4 - 1;

        for (int i = 0; i < countPerChunk; i++)
        {
            // 確率に基づく生成の確認
            if (rand.Next(100) >= probabilityPercentage) { continue; }

            // チャンクから最大範囲ぎりぎりにはみ出さないように調整
            int posX = lx + rand.Next(Chunk.SIZE_X - 3);
            int posZ = lz + rand.Next(Chunk.SIZE_Z - 3);

            // 植物の土台が水平にそろっているかのチェック
            int posY = World.instance.map.GetPrecipitationHeight(posX, posZ);
            bool isFlat = true;
            // Surface snow is stepped under, so posY is the snow cell and the soil lies below it.
            bool isSnow = (World.instance.map.GetBlockType(posX, posY - 1, posZ) == BlockType.Snow);
            if (isSnow)
            {
                posY--;
            }
            for (int dx = 0; dx < sizeX; dx++)
            {
                int xPos = posX + dx;
                isFlat = true;
                for (int dz = 0; dz < sizeZ; dz++)
                {
                    int zPos = posZ + dz;
                    int height = World.instance.map.GetPrecipitationHeight(xPos, zPos);
                    // Each column gets the same snow adjustment, so snow-covered and bare columns
                    // compare at ground level.
                    if (World.instance.map.GetBlockType(xPos, height - 1, zPos) == BlockType.Snow)
                    {
                        height--;
                    }
                    if (height != posY)
                    {
                        isFlat = false;
                        break;
                    }
                    BlockType block = World.instance.map.GetBlockType(xPos, height - 1, zPos);
                    if (block != BlockType.Dirt && block != BlockType.GrassLand)
                    {
                        isFlat = false;
                        break;
                    }
                }
                if (!isFlat)
                {
                    break;
                }
            }
            // If sizeX or sizeZ is 0 (size 1 and a draw of 1), the checks pass trivially and the
            // planting loops place nothing.
            if (!isFlat) { continue; }

            for (int dx = 0; dx < sizeX; dx++)
            {
                int xPos = posX + dx;
                for (int dz = 0; dz < sizeZ; dz++)
                {
                    int zPos = posZ + dz;

                    int yPos = posY;
                    BlockType block = World.instance.map.GetBlockType(xPos, yPos, zPos);

                    // 植物の生成（草や地面は上書きしない）
                    if (block == BlockType.Nothing || block == BlockType.Snow)
                    {
                        // Snow cells are replaced by the plant, and any other non-empty cell is
                        // left alone. Soil turns to FarmLand only under a placed plant.
                        World.instance.map.SetBlockType(xPos, yPos, zPos, BlockType.Sugarbeet);
                        // Metadata is 1 or 2 and is drawn for each planted cell, so the number of
                        // draws depends on how many cells are free.
                        World.instance.map.SetBlockMetaData(xPos, yPos, zPos, rand.Next(2) + 1);
                        World.instance.map.SetBlockType(xPos, yPos - 1, zPos, BlockType.FarmLand);
                    }
                }
            }
        }
    }

}
