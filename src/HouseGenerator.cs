/*
 * Builds a brick house with a stepped plank roof on flat ground, anchored at the last block of the
 * chunk in X and Z so that it spans neighbouring chunks. Decorate first rolls a per-mille chance
 * and scans the footprint's surface heights. It gives up before writing anything if any surface is
 * above 100 or heights vary by more than 2. It then raises low columns to maxPosY with grass over
 * dirt and builds eaves, corner pillars, walls with a door and windows, and the roof, choosing
 * each part from the cell's offset to the center.
 */
using UnityEngine;

public class HouseGenerator : DecorationGenerator
{
    //家の横幅
    private int width;

    //家の奥行
    private int length;

    //家を生成する階数
    private int height;

    /// <summary>
    /// 家が生成する確率(パーミル)
    /// </summary>
    private int probabilityPermillage;

    /// <summary>
    /// size sets both the half-width and the half-length. height is used directly as the wall
    /// height in blocks.
    /// </summary>
    public HouseGenerator(int size, int height, int probability)
    {
        width = size;
        length = size;
        this.height = height;
        this.probabilityPermillage = probability;
    }

    /// <summary>
    /// "GenerateTask"タスクで家を生成する
    /// </summary>
    /// <param name="chunk"></param>
    /// <param name="rand"></param>
    public override void Decorate(Chunk chunk, System.Random rand)
    {
        // 確率計算
        if (rand.Next(1000) >= probabilityPermillage) { return; }

        // 生成の中心位置を計算
        int centerBlockX = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X - 1;
        int centerBlockZ = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z - 1;

        // 周辺の最小と最大の高度を求める
        int minPosY = 128;
        int maxPosY = -1;
        // X spans centerBlockX - width - 1 to centerBlockX + width + 1 inclusive, and Z spans
        // centerBlockZ - length - 1 up to centerBlockZ + length. With size 3 that is 9 by 8
        // columns.
        for (int blockX = centerBlockX - width - 1; blockX <= centerBlockX + width + 1; blockX++)
        {
            for (int blockZ = centerBlockZ - length - 1; blockZ < centerBlockZ + length + 1; blockZ++)
            {
                int posY = World.instance.map.GetPrecipitationHeight(blockX, blockZ);
                if (posY < minPosY)
                {
                    minPosY = posY;
                }
                if (posY > maxPosY)
                {
                    maxPosY = posY;
                }
                // Returning inside the scan stops at the first failing column, before any block is
                // written.
                if (posY > 100) { return; }

                // 最大値と最小値の差が3以上の場合は平らな地形ではないので生成しない
                if (maxPosY - minPosY > 2) { return; }

            }
        }

        // 草と土の生成
        for (int blockX = centerBlockX - width - 1; blockX <= centerBlockX + width + 1; blockX++)
        {
            for (int blockZ = centerBlockZ - length - 1; blockZ < centerBlockZ + length + 1; blockZ++)
            {
                // Each step writes grass at blockY and dirt beneath it. A column at 60 with
                // maxPosY 62 ends with dirt at 59–60 and grass at 61, level with the highest
                // ground.
                for (int blockY = World.instance.map.GetPrecipitationHeight(blockX, blockZ); blockY < maxPosY; blockY++)
                {
                    World.instance.map.SetBlockType(blockX, blockY, blockZ, BlockType.GrassLand);
                    World.instance.map.SetBlockType(blockX, blockY - 1, blockZ, BlockType.Dirt);
                }
            }
        }

        // 家の生成
        for (int blockX = centerBlockX - width - 1; blockX <= centerBlockX + width + 1; blockX++)
        {
            for (int blockZ = centerBlockZ - length - 1; blockZ < centerBlockZ + length + 1; blockZ++)
            {
                int xFromCenter = blockX - centerBlockX;
                int zFromCenter = blockZ - centerBlockZ;

                // 外周の縁を「木の板」
                if (Mathf.Abs(xFromCenter) == width + 1 || zFromCenter == -length - 1 || zFromCenter == length)
                {
                    // The outermost ring, one past the walls, gets a single plank at the wall top
                    // as eaves.
                    World.instance.map.SetBlockType(blockX, maxPosY + height, blockZ, BlockType.WoodPlank);
                }
                else
                {
                    if (Mathf.Abs(xFromCenter) == width)
                    {
                        // Corner cells get a Wood pillar up to maxPosY + height - 1, topped by two
                        // planks. continue skips the brick wall branch for them.
                        if (zFromCenter == -length || zFromCenter == length - 1)
                        {
                            for (int blockY = maxPosY; blockY < maxPosY + height; blockY++)
                            {
                                World.instance.map.SetBlockType(blockX, blockY, blockZ, BlockType.Wood);
                            }
                            for (int blockY = maxPosY + height; blockY < maxPosY + height + 2; blockY++)
                            {
                                World.instance.map.SetBlockType(blockX, blockY, blockZ, BlockType.WoodPlank);
                            }
                            continue;
                        }
                    }

                    if (Mathf.Abs(xFromCenter) == width || zFromCenter == -length || zFromCenter == length - 1)
                    {
                        // Walls are brick from maxPosY through maxPosY + height. The door cell at
                        // x offset 0 on the z = length - 1 wall takes the bottom two cells, both
                        // with metadata 1.
                        for (int blockY = maxPosY; blockY < maxPosY + height + 1; blockY++)
                        {

                            // レンガブロック
                            World.instance.map.SetBlockType(blockX, blockY, blockZ, BlockType.RedBrick);

                            // 扉の位置
                            if (xFromCenter == 0 && zFromCenter == length - 1)
                            {
                                // 扉の下ブロック
                                if (blockY == maxPosY)
                                {
                                    World.instance.map.SetBlockType(blockX, blockY, blockZ, BlockType.WoodDoor);
                                    World.instance.map.SetBlockMetaData(blockX, blockY, blockZ, 1);
                                }

                                // 扉の上ブロック
                                else if (blockY == maxPosY + 1)
                                {
                                    World.instance.map.SetBlockType(blockX, blockY, blockZ, BlockType.WoodDoorTop);
                                    World.instance.map.SetBlockMetaData(blockX, blockY, blockZ, 1);
                                }
                            }

                            // 窓の位置
                            if (Mathf.Abs(xFromCenter) == width)
                            {
                                // Side walls get a 2 by 2 glass window at z offsets -1 and 0, one
                                // and two blocks above the floor.
                                if (blockY == maxPosY + 1 || blockY == maxPosY + 2)
                                {
                                    if (zFromCenter == 0 || zFromCenter == -1)
                                    {
                                        World.instance.map.SetBlockType(blockX, blockY, blockZ, BlockType.Glass);
                                    }
                                }
                            }
                        }
                        // A plank cap goes above the brick, at maxPosY + height + 1.
                        World.instance.map.SetBlockType(blockX, maxPosY + height + 1, blockZ, BlockType.WoodPlank);
                    }

                    // 屋根
                    else
                    {
                        int yPos = maxPosY + height;

                        // Shifting non-negative z by one makes the interior offsets symmetric
                        // around the center pair -1 and 0, so the roof peaks over two rows.
                        if (zFromCenter >= 0)
                        {
                            zFromCenter += 1;
                        }

                        // The roof drops one block per step out from the center. With width 3,
                        // cell (0, 0) becomes z 1 and sits at base + 2, and cell (2, -1) sits at
                        // base + 1. Two planks are stacked at each cell.
                        yPos += width - Mathf.Max(Mathf.Abs(xFromCenter), Mathf.Abs(zFromCenter));

                        for (int i = 0; i < 2; i++)
                        {
                            World.instance.map.SetBlockType(blockX, yPos + i, blockZ, BlockType.WoodPlank);
                        }
                    }
                }
            }
        }
    }
}
