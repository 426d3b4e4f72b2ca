/*
 * Places conifer trees: a straight Wood trunk topped by stacked square Leaves layers that widen
 * toward the bottom. Decorate is the per-chunk path and looks for a surface spot on dirt or grass.
 * Generate places one tree at a given point, uses World.instance.worldRandom and also raises the
 * chunk's maxPrecipitationHeight. Both paths draw the same shape values and run CheckValidity on
 * the trunk column before calling GenerateTree, so a rejected spot writes no blocks. All reads and
 * writes go through World.instance.map.
 */
using System;
using UnityEngine;

public class ConiferTreeGenerator : DecorationGenerator, ITreeGenerator
{
    /// <summary>
    /// 木の初期サイズ
    /// </summary>
    private int size; 

    /// <summary>
    /// 一番下の層の木の高さ
    /// </summary>
    private int minHeight = 6;

    /// <summary>
    /// 木の層の数の上限
    /// </summary>
    private int maxLevelCount = 8;

    /// <summary>
    /// 一つのチャンクあたりの木の密度
    /// </summary>
    private int countPerChunk = 1;

    /// <summary>
    /// 木が生成する確率
    /// </summary>
    private int probabilityPercentage = 100;

    public ConiferTreeGenerator(int minHeight, int maxLevelCount, int count, int probabilityPercentage)
    {
        this.minHeight = minHeight;
        this.maxLevelCount = maxLevelCount;
        this.countPerChunk = count;
        this.probabilityPercentage = probabilityPercentage;
    }

    public bool Generate(int worldX, int worldY, int worldZ)
    {
        // 木の生成
        System.Random rand = World.instance.worldRandom;
        // rand.Next(1, maxLevelCount) gives 1 to maxLevelCount - 1 leaf levels.
        int levelCount = rand.Next(1, maxLevelCount);
        // Each level adds three blocks of trunk. With minHeight 6, three levels and an extra draw
        // of 1, the trunk is 6 + 1 + 9 = 16 blocks.
        int height = minHeight + rand.Next(2) + levelCount * 3;

        // 木が生成できるエリアかチェック
        if (!CheckValidity(worldX, worldY, worldZ, height))
        {
            return false;
        }

        // Only this path passes updateHeight true, so leaves placed here lift the chunk's
        // maxPrecipitationHeight.
        GenerateTree(worldX, worldY, worldZ, height, levelCount, rand, true);

        return true;

    }

    /// <summary>
    /// "GenerateTask"タスクでデコレーションを生成
    /// </summary>
    /// <param name="chunk"></param>
    /// <param name="rand"></param>
    public override void Decorate(Chunk chunk, System.Random rand)
    {
        // The origin is half a chunk in, and posX adds up to SIZE_X - 1 more. For a 16-wide chunk
        // at chunkX 2, trees root between x 40 and 55, which reaches into the next chunk.
        int blockX = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X / 2;
        int blockZ = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z / 2;

        for (int i = 0; i < countPerChunk; i++)
        {
            // 確率に基づくジェネレートの判定
            if (rand.Next(100) >= probabilityPercentage) { continue; }

            // 木の位置
            int posX = blockX + rand.Next(Chunk.SIZE_X);
            int posZ = blockZ + rand.Next(Chunk.SIZE_Z);
            // This height is treated as the first cell above the ground; the block one lower is
            // the one tested as soil.
            int height = World.instance.map.GetPrecipitationHeight(posX, posZ);

            // 下が雪のエリアならば降水量最大ブロックを土のエリアに－１
            if (World.instance.map.GetBlockType(posX, height - 1, posZ) == BlockType.Snow)
            {
                // Lowering by one lets the trunk replace the snow layer, which CheckValidity
                // accepts, and makes the soil test look at the block under the snow.
                height--;
            }

            // 木の形状
            int levelCount = rand.Next(1, maxLevelCount);
            // Shape values are drawn before the range and soil checks. Every attempt that passes
            // the probability roll therefore consumes the same draws, whether or not it is
            // rejected.
            int treeHeight = minHeight + rand.Next(2) + levelCount * 3;

            // 木を生成できるエリアかチェック
            if (height < 1 || height >= 100) { continue; }
            BlockType block = World.instance.map.GetBlockType(posX, height - 1, posZ);
            if(block != BlockType.Dirt && block != BlockType.GrassLand)
            {
                continue;
            }
            if (!CheckValidity(posX, height, posZ, treeHeight))
            {
                continue; 
            }

            // 木の生成
            GenerateTree(posX, height, posZ, treeHeight, levelCount, rand);

        }

    }

    /// <summary>
    /// Returns true only if each of the height cells from y upward is Nothing, Snow or Sapling. At
    /// the topmost cell, at least four of the neighbours given by all but the last entry of
    /// Vector3i.Directions must also be Nothing. The first blocked cell ends the scan with false.
    /// </summary>
    private bool CheckValidity(int x, int y, int z, int height)
    {
        for (int blockY = 0; blockY < height; blockY++)
        {
            BlockType block = World.instance.map.GetBlockType(x, y + blockY, z);

            if (block != BlockType.Nothing && block != BlockType.Snow && block != BlockType.Sapling) 
            { 
                return false; 
            }

            if (blockY == height - 1)
            {
                int invalidCount = 0;
                for (int dir = 0; dir < Vector3i.Directions.Length - 1; dir++)
                {
                    block = World.instance.map.GetBlockType(
                        x + Vector3i.Directions[dir].x, 
                        y + blockY + Vector3i.Directions[dir].y, 
                        z + Vector3i.Directions[dir].z);

                    if (block == BlockType.Nothing)
                    {
                        invalidCount++;
                    }
                    
                }
                // 一番上の「葉」が生成される部分
                // 周りの空いているブロックが4つ未満の場合は生成しない
                if (invalidCount < 4)
                {
                    return false;
                }

            }
        }

        return true;

    }

    /// <summary>
    /// Writes the trunk straight to the map, then the leaves through each target chunk. Leaves fill
    /// only Nothing cells, so the trunk top and any existing blocks are kept.
    /// </summary>
    private void GenerateTree(int x, int y, int z, int height, int levelCount, System.Random rand, bool updateHeight = false)
    {
        // 幹の生成
        for (int blockY = 0; blockY < height; blockY++)
        {
            World.instance.map.SetBlockType(x, y + blockY, z, BlockType.Wood);
        }

        // 葉の生成
        y += height + 1;

        // The reference y sits two above the trunk top. Level 0 draws rows at y - 1, just above
        // the trunk, and y - 2, level with its top cell. Each further level is three blocks lower.
        for (int level = 0; level < levelCount; level++)
        {
            for (int _y = -1; _y >= -2; _y--)
            {
                // 二番目以降の層の上側の「葉」はランダムで生成しない
                if (level > 0 && _y == -1 && rand.Next(8) == 0) { continue; }

                // size = level - _y gives a half-width of level + 1 for the upper row and level +
                // 2 for the lower one. Level 0 makes a 3 by 3 then a 5 by 5; level 1 makes a 5 by
                // 5 then a 7 by 7.
                int size = level - _y;
                for (int _x = -size; _x <= size; _x++)
                {
                    for (int _z = -size; _z <= size; _z++)
                    {
                        int blockX = x + _x;
                        int blockY = y + _y - level * 3;
                        int blockZ = z + _z;

                        // The shift and mask split a world coordinate into chunk and local parts
                        // for 16-wide chunks and floor negative values: blockX -1 gives chunkX -1
                        // and local x 15.
                        int chunkX = blockX >> 4;
                        int chunkZ = blockZ >> 4;

                        int xInChunk = blockX & 15;
                        int yInChunk = blockY;
                        int zInChunk = blockZ & 15;

                        Chunk chunk = World.instance.map.GetChunk(chunkX, chunkZ);
                        // The block is read first. Each rim cell is then dropped with a 1-in-16
                        // chance, and only Nothing cells take leaves.
                        BlockType block = chunk.GetBlockType(xInChunk, yInChunk, zInChunk);


                        // 葉の輪郭線に対してランダムで葉を生成する
                        if ((_x == -size || _z == -size || _x == size || _z == size) && rand.Next(16) == 0) { continue; }

                        // 地面の草などは上書きしない
                        if (block == BlockType.Nothing)
                        {
                            chunk.SetBlockType(xInChunk, yInChunk, zInChunk, BlockType.Leaves);

                            // yInChunk is the unsplit world y, so it compares directly with the
                            // chunk's maxPrecipitationHeight.
                            if (updateHeight && chunk.maxPrecipitationHeight < yInChunk)
                            {
                                chunk.maxPrecipitationHeight = yInChunk;
                            }
                        }

                    }
                }
            }
        }
    }

}
