/*
 * Builds a sand castle with crenellated walls and corner towers on flat ground, centered on the
 * last block of the chunk in X and Z. After a per-mille roll, Decorate scans a square two blocks
 * wider than the castle on every side. It gives up on any height above 100 or a spread over 2. It
 * then walks the castle's square once: every column is filled with sand up to maxPosY, edge cells
 * become wall, and each corner cell builds a tower around itself.
 */
using System;
using UnityEngine;

public class SandCastleGenerator : DecorationGenerator
{
    /// <summary>
    /// Wall height above the flattened ground at maxPosY.
    /// </summary>
    private int height;
    /// <summary>
    /// Half-width: the wall stands size blocks from the center, so the castle is 2 * size + 1 wide.
    /// </summary>
    private int size;
    private int probabilityPermillage;

    public SandCastleGenerator(int height, int size, int probability)
    {
        this.height = height;
        this.size = size;
        this.probabilityPermillage = probability;
    }

    /// <summary>
    /// "GenerateTask"タスクで砂の家を生成する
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

        int minPosY = 128;
        int maxPosY = -1;
        // The scan covers 2 * size + 5 columns per side. Returning inside it leaves no blocks
        // written.
        for (int x = blockX - size - 2; x <= blockX + size + 2; x++)
        {
            for (int z = blockZ - size - 2; z <= blockZ + size + 2; z++)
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
                if (maxPosY - minPosY > 2) { return; }

            }
        }

        for (int x = blockX - size; x <= blockX + size; x++)
        {
            for (int z = blockZ - size; z <= blockZ + size; z++)
            {
                int posY = World.instance.map.GetPrecipitationHeight(x, z);
                // Filling stops below maxPosY, so maxPosY becomes the courtyard floor level.
                for (; posY < maxPosY; posY++)
                {
                    World.instance.map.SetBlockType(x, posY, z, BlockType.Sand);
                }
                int xFromCenter = Mathf.Abs(x - blockX);
                int zFromCenter = Mathf.Abs(z - blockZ);

                // Edge cells that are not corners form the walls.
                if ((xFromCenter == size && zFromCenter != size) || (xFromCenter != size && zFromCenter == size))
                {
                    int topHeight = maxPosY + height;
                    // coord is the distance along the wall from the center line.
                    int coord = xFromCenter == size ? zFromCenter : xFromCenter;

                    // Merlon pattern: coord 0 and 1 are one lower. From coord 2, each run of six
                    // has four full cells and two lowered ones, so coord 2–5 are full, 6–7 lower
                    // and 8–11 full.
                    if (coord < 2)
                    {
                        topHeight--;
                    }
                    else if ((coord - 2) % 6 > 3)
                    {
                        topHeight--;
                    }

                    posY = maxPosY;
                    for (; posY <= topHeight; posY++)
                    {
                        World.instance.map.SetBlockType(x, posY, z, BlockType.Sand);
                    }
                }

                // Only the four corner cells pass this test, and each builds a tower centered on
                // itself.
                if (Mathf.Abs(x - blockX) == size && Mathf.Abs(z - blockZ) == size || 
                    Mathf.Abs(x - blockX) == size && Mathf.Abs(z - blockZ) == size)
                {
                    for (int dir = 0; dir < Vector2i.DiagonalDirections.Length; dir++)
                    {
                        posY = World.instance.map.GetPrecipitationHeight(
                            x + Vector2i.DiagonalDirections[dir].x,
                            z + Vector2i.DiagonalDirections[dir].z);

                        // Cells at each DiagonalDirections offset are filled from their own ground
                        // to maxPosY + height + 1.
                        for (; posY <= maxPosY + height + 1; posY++)
                        {
                            World.instance.map.SetBlockType(
                                x + Vector2i.DiagonalDirections[dir].x, 
                                posY, 
                                z + Vector2i.DiagonalDirections[dir].z, 
                                BlockType.Sand);
                        }
                    }

                    for (int dir = 0; dir < Vector2i.Directions.Length; dir++)
                    {
                        posY = World.instance.map.GetPrecipitationHeight(
                            x + Vector2i.Directions[dir].x,
                            z + Vector2i.Directions[dir].z);

                        // Cells at each Directions offset are filled only below maxPosY + height -
                        // 2 and again from maxPosY + height. This step leaves the two cells in
                        // between unset.
                        for (; posY < maxPosY + height - 2; posY++)
                        {
                            World.instance.map.SetBlockType(
                                x + Vector2i.Directions[dir].x, posY,
                                z + Vector2i.Directions[dir].z,
                                BlockType.Sand);
                        }

                        posY = maxPosY + height;
                        for (; posY <= maxPosY + height + 1; posY++)
                        {
                            World.instance.map.SetBlockType(
                                x + Vector2i.Directions[dir].x,
                                posY, 
                                z + Vector2i.Directions[dir].z,
                                BlockType.Sand);
                        }
                    }
                    // A 5 by 5 layer without its center cell caps the tower at maxPosY + height +
                    // 2.
                    posY = maxPosY + height + 2;
                    for (int dx = -2; dx <= 2; dx++)
                    {
                        for (int dz = -2; dz <= 2; dz++)
                        {
                            if (dx == 0 && dz == 0) { continue; }
                            World.instance.map.SetBlockType(
                                x + dx,
                                posY,
                                z + dz,
                                BlockType.Sand);
                        }
                    }
                    // Single blocks at twice each DiagonalDirections offset stand one level above
                    // the cap.
                    posY = maxPosY + height + 3;
                    for (int dir = 0; dir < Vector2i.DiagonalDirections.Length; dir++)
                    {
                        World.instance.map.SetBlockType(
                            x + Vector2i.DiagonalDirections[dir].x * 2,
                            posY,
                            z + Vector2i.DiagonalDirections[dir].z * 2,
                            BlockType.Sand);
                    }
                }


            }
        }
    }

}
