/*
 * Places corroded trees: a Wood trunk capped by a stack of irregular CorrodedLeaves clumps.
 * Decorate searches each chunk for spots on the three corroded dirt kinds. Generate places one
 * tree at a given point with the world random and lifts the chunk's maxPrecipitationHeight. Both
 * run CheckValidity before GenerateTree. For each leaf level, GenerateTree calls ShuffleLeaves to
 * refill the shared leavesFlag array, then walks that array over a small box whose corner and
 * orientation come from a direction that changes every level.
 */
using System;
using UnityEngine;

public class CorrodedTreeGenerator : DecorationGenerator, ITreeGenerator
{
    /// <summary>
    /// 葉を生成する最大数
    /// </summary>
    private const int LEAVES_COUNT = 10;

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

    /// <summary>
    /// 葉を生成するフラグ
    /// </summary>
    private bool[] leavesFlag = new bool[36];

    public CorrodedTreeGenerator(int minHeight, int maxLevelCount, int count, int probabilityPercentage)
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
        // Gives 1 to maxLevelCount - 1 levels. With minHeight 6, two levels and an extra draw of
        // 0, the trunk is 12 blocks.
        int levelCount = rand.Next(1, maxLevelCount);
        int height = minHeight + rand.Next(2) + levelCount * 3;

        // 木が生成できるエリアかチェック
        if (!CheckValidity(worldX, worldY, worldZ, height))
        {
            return false;
        }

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
        int blockX = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X / 2;
        int blockZ = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z / 2;

        for (int i = 0; i < countPerChunk; i++)
        {
            // 確率に基づくジェネレートの判定
            if (rand.Next(100) >= probabilityPercentage) { continue; }

            // 木の位置
            int posX = blockX + rand.Next(Chunk.SIZE_X);
            int posZ = blockZ + rand.Next(Chunk.SIZE_Z);
            // No snow adjustment is made here. The block right below this height must be one of
            // the corroded dirt kinds.
            int height = World.instance.map.GetPrecipitationHeight(posX, posZ);

            // 木の形状
            int levelCount = rand.Next(1, maxLevelCount);
            int treeHeight = minHeight + rand.Next(2) + levelCount * 3;

            // 木を生成できるエリアかチェック
            if (height < 1 || height >= 100) { continue; }

            BlockType block = World.instance.map.GetBlockType(posX, height - 1, posZ);
            if (block != BlockType.CorrodedDirt && block != BlockType.CorrodedDirtLight && block != BlockType.CorrodedDirtSurface)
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

    private bool CheckValidity(int x, int y, int z, int height)
    {
        for (int blockY = 0; blockY < height; blockY++)
        {
            BlockType block = World.instance.map.GetBlockType(x, y + blockY, z);

            // Only Nothing and Sapling are accepted in the trunk column; Snow blocks the tree
            // here.
            if (block != BlockType.Nothing && block != BlockType.Sapling)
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

    private void GenerateTree(int x, int y, int z, int height, int levelCount, System.Random rand, bool updateHeight = false)
    {
        // 幹の生成
        for (int blockY = 0; blockY < height; blockY++)
        {
            World.instance.map.SetBlockType(x, y + blockY, z, BlockType.Wood);
        }

        // 葉の生成
        y += height;

        // The leaf reference is the cell just above the trunk, and each level moves down three
        // blocks. direction starts at 0, and each level adds 1 to 3 modulo 4, so a level never
        // repeats the previous one's direction and the first level is never 0. From 0, a draw of 2
        // gives 3.
        int direction = 0;
        for (int level = 0; level < levelCount; level++)
        {
            // 四隅それぞれからサイズが1段ずつ異なる層を生成する
            // マイクラで生成される層のイメージ
            // 生成する方向がかぶらないようにする
            direction = (direction + rand.Next(3) + 1) % 4;

            // 葉の層のと配置を配列に入れる
            ShuffleLeaves(rand);

            int centerX = 0;
            int centerY = -2;
            int centerZ = 0;
            int numX = 0;
            int numZ = 0;
            int numSub = 0;
            // adjust is the row length along X: 4 for directions 0 and 2, 3 for directions 1 and
            // 3. That gives a 4 by 3 or a 3 by 4 footprint.
            int adjust = 4; 

            switch (direction)
            {
                case 0:
                    centerX = -2 + rand.Next(2);
                    centerZ = -2;
                    adjust = 4;
                    break;

                case 1:
                    centerX = 0;
                    centerZ = -2 + rand.Next(2);
                    adjust = 3;
                    break;

                case 2:
                    centerX = -2 + rand.Next(2);
                    centerZ = 0;
                    adjust = 4;
                    break;

                case 3:
                    centerX = -2;
                    centerZ = -2 + rand.Next(2);
                    adjust = 3;
                    break;
            }

            // numX is bumped before use and wraps at adjust into numSub; numSub wraps at 7 -
            // adjust into numZ, which is a vertical step. With adjust 4, the first row starts at
            // numX 1, so numZ 0 holds 11 cells, numZ 1 and 2 hold 12 each, and the last flag lands
            // on numZ 3. The counters also advance for unset flags, so each flag keeps a fixed
            // position.
            for(int i = 0; i < leavesFlag.Length; i++)
            {
                numX++;
                if (numX >= adjust)
                {
                    numX = 0;
                    numSub++;
                    if (numSub >= (6 - adjust) + 1)
                    {
                        numSub = 0;
                        numZ++;
                    }
                }

                if (leavesFlag[i] == false)
                {
                    continue;
                }

                // numZ goes into Y and numSub into Z. For direction 0 with centerX -2 and adjust
                // 4, X spans x - 2 to x + 1.
                int blockX = x + numX + centerX;
                int blockY = y + numZ + centerY - level * 3;
                int blockZ = z + numSub + centerZ;

                int chunkX = blockX >> 4;
                int chunkZ = blockZ >> 4;

                int xInChunk = blockX & 15;
                int yInChunk = blockY;
                int zInChunk = blockZ & 15;

                Chunk chunk = World.instance.map.GetChunk(chunkX, chunkZ);
                BlockType block = chunk.GetBlockType(xInChunk, yInChunk, zInChunk);

                // 地面の草などは上書きしない
                if (block == BlockType.Nothing)
                {
                    chunk.SetBlockType(xInChunk, yInChunk, zInChunk, BlockType.CorrodedLeaves);

                    // Only Generate passes updateHeight true. yInChunk is the world y, so it
                    // compares directly with the chunk's maxPrecipitationHeight.
                    if (updateHeight && chunk.maxPrecipitationHeight < yInChunk)
                    {
                        chunk.maxPrecipitationHeight = yInChunk;
                    }

                }
            }
        }
    }

    /// <summary>
    /// 葉を配置する配列をシャッフルする
    /// </summary>
    /// <param name="rand"></param>
    private void ShuffleLeaves(System.Random rand)
    {
        // 葉を配置するかの配列の個数をランダムに決める
        int count = LEAVES_COUNT + rand.Next(5) - rand.Next(5);

        // 全体の配列をクリアして、始めからcountまでの配列にフラグを立てる
        Array.Clear(leavesFlag, 0, leavesFlag.Length);

        // count is 6 to 14, that is 10 plus 0–4 minus 0–4. The preceding Array.Clear ensures no
        // flag from the previous level survives.
        for(int i = 0; i < count; i++)
        {
            leavesFlag[i] = true;
        }

        // countからlength-1までの配列をシャッフル
        for (int i = count; i < leavesFlag.Length; i++)
        {
            // Each later slot swaps with a random lower index, since rand.Next(i) never returns i.
            // This scatters the set flags across the array while exactly count of them stay set.
            int random = rand.Next(i);

            bool temp = leavesFlag[i];
            leavesFlag[i] = leavesFlag[random];
            leavesFlag[random] = temp;
        }
    }

}
