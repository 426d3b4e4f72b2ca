/*
 * Scatters patches of light corroded dirt over existing corroded dirt surfaces. For each attempt,
 * Decorate calls Reshape, which grows a random blob on an 8 by 8 grid by a breadth-first spread
 * from the center. GetGrowthProbability lowers the spread chance toward the edges. The blob is
 * then stamped at a random spot near the chunk's start and changes only surface CorrodedDirt and
 * CorrodedDirtSurface blocks. noiseShape and shapeQueue are instance buffers that every Reshape
 * overwrites.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightCorrodedDirtGenerator : DecorationGenerator
{
    /// <summary>
    /// 複数の塊のサイズ
    /// チャンクのサイズが16なので、チャンクに対して半分のサイズ
    /// </summary>
    private const int SHAPE_SIZE = 8;

    /// <summary>
    /// 生成確率の上限
    /// </summary>
    private const float MAX_PROBABILITY = 44.0f;

    /// <summary>
    /// 生成確率の下限
    /// </summary>
    private const float MIN_PROBABILITY = 10.0f;

    /// <summary>
    /// 一つのチャンクあたりの塊の密度
    /// </summary>
    private int countPerChunk = 2; 

    /// <summary>
    /// 塊が生成する確率
    /// </summary>
    private int probabilityPercentage = 50; 

    /// <summary>
    /// 生成形状
    /// </summary>
    private bool[] noiseShape;

    /// <summary>
    /// 形状を生成する際に使用する一時に形状保存用のキュー
    /// </summary>
    private Queue<int> shapeQueue;

    /// <summary>
    /// 発展確率を計算する際に使用する
    /// </summary>
    private float k; 

    public LightCorrodedDirtGenerator(int count, int probability)
    {
        countPerChunk   = count;
        probabilityPercentage   = probability;
        noiseShape      = new bool[SHAPE_SIZE * SHAPE_SIZE];
        shapeQueue      = new Queue<int>();
        // k = -(44 - 10) / 8 = -4.25, the drop in percent per cell of distance.
        k               = -(MAX_PROBABILITY - MIN_PROBABILITY) / SHAPE_SIZE;
    }

    public override void Decorate(Chunk chunk, System.Random rand)
    {
        int blockX = chunk.chunkX * Chunk.SIZE_X + 1;
        int blockZ = chunk.chunkZ * Chunk.SIZE_Z + 1;
        for (int i = 0; i < countPerChunk; i++)
        {
            // 塊が生成する確率を計算
            if (probabilityPercentage < 100 && rand.Next(100) >= probabilityPercentage) { continue; }
            // Reshape runs only for attempts that pass the roll. At a percentage of 100 or more,
            // the roll takes no random draw.
            Reshape(rand);
            // The blob origin is 1 to 8 blocks into the chunk, so its eight cells reach at most
            // offset 15.
            int posX = blockX + rand.Next(SHAPE_SIZE);
            int posZ = blockZ + rand.Next(SHAPE_SIZE);

            for (int lx = 0; lx < SHAPE_SIZE; lx++)
            {
                for (int lz = 0; lz < SHAPE_SIZE; lz++)
                {
                    if (noiseShape[lx + lz * SHAPE_SIZE])
                    {
                        int x = posX + lx;
                        int z = posZ + lz;

                        int y = World.instance.map.GetPrecipitationHeight(x, z) - 1;

                        BlockType block = World.instance.map.GetBlockType(x, y, z);
                        if (block == BlockType.CorrodedDirt || block == BlockType.CorrodedDirtSurface)
                        {
                            World.instance.map.SetBlockType(x, y, z, BlockType.CorrodedDirtLight);
                        }
                    }
                }
            }
        }

    }

    private void Reshape(System.Random rand)
    {
        System.Array.Clear(noiseShape, 0, noiseShape.Length);
        shapeQueue.Clear();

        // 64 / 2 + 4 = 36, which is lx 4, lz 4.
        int centerIndex = noiseShape.Length / 2 + SHAPE_SIZE / 2;

        shapeQueue.Enqueue(centerIndex);
        // Cells are marked when enqueued, so each cell enters the queue at most once and the loop
        // ends after at most 64 dequeues.
        noiseShape[centerIndex] = true;
        while (shapeQueue.Count > 0)
        {
            int index = shapeQueue.Dequeue();
            int lx = index % SHAPE_SIZE;
            int lz = index / SHAPE_SIZE;

            float probability = GetGrowthProbability(lx, lz);
            for (int dir = 0; dir < Vector2i.Directions.Length; dir++)
            {
                // Each direction rolls separately, so a cell can spread to several neighbours or
                // to none.
                if (rand.Next(100) < probability)
                {
                    int newLx = lx + Vector2i.Directions[dir].x;
                    int newLz = lz + Vector2i.Directions[dir].z;
                    if (newLx < 0 || newLx >= SHAPE_SIZE || newLz < 0 || newLz >= SHAPE_SIZE) { continue; }

                    int newIndex = newLx + newLz * SHAPE_SIZE;
                    if (!noiseShape[newIndex])
                    {
                        shapeQueue.Enqueue(newIndex);
                        noiseShape[newIndex] = true;
                    }
                }
            }
        }
    }

    private float GetGrowthProbability(int lx, int lz)
    {
        // Distance is measured from 3.5 because SHAPE_SIZE / 2 is integer 4. lx 4 gives 0.5 and a
        // 41.875 percent chance; lx 0 or 7 gives 3.5 and 29.125 percent.
        float dist = Mathf.Max(Mathf.Abs(lx - SHAPE_SIZE / 2 + 0.5f), Mathf.Abs(lz - SHAPE_SIZE / 2 + 0.5f));
        return MAX_PROBABILITY + k * dist;
    }

}
