/*
 * Places single plant blocks of one type on suitable surface cells, with optional metadata. Each
 * attempt that passes the roll picks a column in a two-chunk-wide area starting at this chunk's
 * corner. The plant goes into the empty cell at the precipitation height if the block below is
 * grass or dirt, or one of the corroded dirt kinds when isCorroded is set.
 */
using UnityEngine;

public class PlantGenerator : DecorationGenerator
{
    /// <summary>
    /// 植物のブロックのタイプ
    /// </summary>
    private BlockType plantType = BlockType.Nothing;

    /// <summary>
    /// 一つのチャンクあたりの植物の密度
    /// </summary>
    private int countPerChunk = 10;

    /// <summary>
    /// 植物のブロックデータの値
    /// </summary>
    private int metaData = 0;

    /// <summary>
    /// 世初物が生成する確率
    /// </summary>
    private int probabilityPercentage = 30;

    /// <summary>
    /// 腐敗した砂漠のフラグ
    /// </summary>
    private bool isCorroded = false;

    public PlantGenerator(BlockType type, int count, int metaData = 0, int probabilityPercentage = 100, bool isCorroded = false)
    {
        this.plantType = type;
        this.countPerChunk = count;
        this.metaData = metaData;
        this.probabilityPercentage = probabilityPercentage;
        this.isCorroded = isCorroded;
    }

    /// <summary>
    /// "GenerateTask"タスクでデコレーションを生成
    /// </summary>
    /// <param name="chunk"></param>
    /// <param name="rand"></param>
    public override void Decorate(Chunk chunk, System.Random rand)
    {
        int blockX = chunk.chunkX * Chunk.SIZE_X;
        int blockZ = chunk.chunkZ * Chunk.SIZE_Z;

        for (int i = 0; i < countPerChunk; i++)
        {
            // 確率に基づくジェネレートの判定
            if (probabilityPercentage < 100 && rand.Next(100) >= probabilityPercentage) { continue; }


            // Random offsets up to twice the chunk size let plants land in neighbouring chunks.
            int posX = blockX + rand.Next(Chunk.SIZE_X * 2);
            int posZ = blockZ + rand.Next(Chunk.SIZE_Z * 2);
            int posY = World.instance.map.GetPrecipitationHeight(posX, posZ);

            // Heights outside 1 to 126 are skipped.
            if (posY < 1 || posY >= 127) { continue; }

            BlockType upBlock = World.instance.map.GetBlockType(posX, posY, posZ);
            BlockType downBlock = World.instance.map.GetBlockType(posX, posY - 1, posZ);

            if (upBlock != BlockType.Nothing) { continue; }
            if (!isCorroded && downBlock != BlockType.GrassLand && downBlock != BlockType.Dirt) { continue; }
            if (isCorroded && downBlock != BlockType.CorrodedDirt && downBlock != BlockType.CorrodedDirtLight && downBlock != BlockType.CorrodedDirtSurface) { continue; }

            World.instance.map.SetBlockType(posX, posY, posZ, plantType);
            // A metaData of 0 means no metadata is written.
            if (metaData != 0)
            {
                World.instance.map.SetBlockMetaData(posX, posY, posZ, metaData);
            }
        }
    }

}
