/// <summary>
/// Builds a stepped snow dome of SolidSnow rings on flat ground, centered on the last block of the
/// chunk in X and Z. After a per-mille roll, Decorate gives up if any surface in the (2 * size + 1)
/// square is above 100 or heights spread by more than 2. Otherwise it raises lower columns to
/// maxPosY with grass over dirt and stacks square rings that shrink by one per step. Rings with a
/// half-width above 4 are three blocks tall and smaller ones two, and each ring starts on the top
/// layer of the one below.
/// </summary>
public class SnowHouseGenerator : DecorationGenerator
{
    private int size;

    /// <summary>
    /// 雪のかまくらが生成する確率(パーミル)
    /// </summary>
    private int probabilityPermillage;

    public SnowHouseGenerator(int size, int probability)
    {
        this.size = size;
        this.probabilityPermillage = probability;
    }

    /// <summary>
    /// "GenerateTask"タスクでかまくらを生成する
    /// </summary>
    /// <param name="chunk"></param>
    /// <param name="rand"></param>
    public override void Decorate(Chunk chunk, System.Random rand)
    {
        // 確率計算
        if (rand.Next(1000) >= probabilityPermillage) { return; }

        // 生成の中心位置を計算
        int blockX = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X - 1;
        int blockZ = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z - 1;

        // 周辺の最小と最大の高度を求める
        int minPosY = 128;
        int maxPosY = -1;
        for (int x = blockX - size; x <= blockX + size; x++)
        {
            for (int z = blockZ - size; z <= blockZ + size; z++)
            {
                int posY = World.instance.map.GetPrecipitationHeight(x, z);
                if (posY < minPosY)
                {
                    minPosY = posY;
                }
                if (posY > maxPosY)
                {
                    maxPosY = posY;
                }
                if (posY > 100) { return; }

                // 最大値と最小値の差が3以上の場合は平らな地形ではないので生成しない
                if (maxPosY - minPosY > 2) { return; }

            }
        }

        // 草と土の生成
        for (int x = blockX - size; x <= blockX + size; x++)
        {
            for (int z = blockZ - size; z <= blockZ + size; z++)
            {
                // Each step rewrites the previous grass as dirt, leaving grass at maxPosY - 1
                // under the dome.
                for (int y = World.instance.map.GetPrecipitationHeight(x, z); y < maxPosY; y++)
                {
                    World.instance.map.SetBlockType(x, y, z, BlockType.GrassLand);
                    World.instance.map.SetBlockType(x, y - 1, z, BlockType.Dirt);
                }
            }
        }

        int dSize = size;
        int plusY = maxPosY;
        // Trace for size 6: rings 6 and 5 span maxPosY to +2 and +2 to +4; rings 4 to 1 then span
        // +4 to +5, +5 to +6, +6 to +7 and +7 to +8. The loop ends at 1, so the top is a 3 by 3
        // ring with its center cell unset.
        for (; dSize > 0; dSize--)
        {
            int thicknessY = dSize > 4 ? 3 : 2;

            for (int dy = 0; dy < thicknessY; dy++)
            {
                for (int x = -dSize; x <= dSize; x++)
                {
                    World.instance.map.SetBlockType(blockX + x, plusY + dy, blockZ + dSize, BlockType.SolidSnow);
                    World.instance.map.SetBlockType(blockX + x, plusY + dy, blockZ - dSize, BlockType.SolidSnow);
                }
                for (int z = -dSize; z <= dSize; z++)
                {
                    World.instance.map.SetBlockType(blockX + dSize, plusY + dy, blockZ + z, BlockType.SolidSnow);
                    World.instance.map.SetBlockType(blockX - dSize, plusY + dy, blockZ + z, BlockType.SolidSnow);
                }
            }
            // Advancing by thickness - 1 makes each ring overlap the previous ring's top layer.
            plusY += (thicknessY - 1);
        }
    }
}
