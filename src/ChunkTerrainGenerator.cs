/*
 * Produces the block array for one chunk and later decorates it. In normal worlds, several 2D
 * noise fields are sampled per column and turned into a biome plus two heights. Each column is
 * then filled from the bottom with bedrock, stone carved by 3D cave noise, biome surface blocks
 * and water. Tutorial and boss stages replace this with bounded arenas ringed by air walls.
 * Populate reads the biome entries that Generate writes into the chunk. The buffers are reused
 * across chunks, so the array returned by Generate is overwritten by the next call.
 */
using System;
using UnityEngine;

public class ChunkTerrainGenerator
{
    private const int SAMPLE_RATE = 8;
    private System.Random rand;

    // Terrain generation
    byte[] blockIDList;
    /// <summary>
    /// Per-column results of GenerateBiome, indexed x + z * SIZE_X: surfaceHeight is the plain land
    /// height and topHeight the final height after river cuts, dunes and mountains.
    /// </summary>
    float[] surfaceHeight;
    float[] topHeight;
    int[] biomeList;

    /// <summary>
    /// Heights are offset by baseLevel when placed, so water fills up to y = seaLevel + baseLevel =
    /// 48.
    /// </summary>
    int seaLevel = 32;
    int baseLevel = 16;

    float[] baseNoiseArray;
    float[] riverNoiseArray;
    float[] temperatureNoiseArray;
    float[] humidityNoiseArray;
    float[] heightNoiseArray;
    float[] caveNoiseArray;

    NoiseGenerator temperatureNoise;
    NoiseGenerator humidityNoise;
    NoiseGenerator baseNoise;
    NoiseGenerator platBaseNoise;
    NoiseGenerator riverNoise;
    NoiseGenerator heightNoise;
    NoiseGenerator caveNoise;
    ErosionNoise erosionNoise;

    public ChunkTerrainGenerator(int seed)
    {
        rand = new System.Random(seed);

        // Indexed as (x << 11) + (y << 4) + z, which assumes 16 blocks in z and 2048 per x slice;
        // for example, x 1, y 2, z 3 is index 2083.
        blockIDList = new byte[Chunk.SIZE_X * Chunk.SIZE_Y * Chunk.SIZE_Z];

        temperatureNoise = new NoiseGenerator(rand.Next(), 8, new Vector2(0.0015f, 0.0015f), 8);
        humidityNoise = new NoiseGenerator(rand.Next(), 4, new Vector2(0.0015f, 0.0015f), 8);
        baseNoise = new NoiseGenerator(rand.Next(), 8, new Vector2(0.004f, 0.004f), 8);
        platBaseNoise = new NoiseGenerator(rand.Next(), 4, new Vector2(0.02f, 0.02f), 8);
        riverNoise = new NoiseGenerator(rand.Next(), 8, new Vector2(0.0008f, 0.0008f), 8);
        heightNoise = new NoiseGenerator(rand.Next(), 4, new Vector2(0.001f, 0.001f), 8);
        // Every noise seed is drawn from rand in this fixed order, so reordering these lines
        // changes every world for a given seed.
        caveNoise = new NoiseGenerator(rand.Next(), 4, new Vector3(0.02f, 0.03f, 0.02f), 8);

        erosionNoise = new ErosionNoise();

        surfaceHeight = new float[Chunk.SIZE_X * Chunk.SIZE_Z];
        topHeight = new float[Chunk.SIZE_X * Chunk.SIZE_Z];
        biomeList = new int[Chunk.SIZE_X * Chunk.SIZE_Z];
        baseNoiseArray = new float[Chunk.SIZE_X * Chunk.SIZE_Z];
        riverNoiseArray = new float[Chunk.SIZE_X * Chunk.SIZE_Z];
        temperatureNoiseArray = new float[Chunk.SIZE_X * Chunk.SIZE_Z];
        humidityNoiseArray = new float[Chunk.SIZE_X * Chunk.SIZE_Z];
        heightNoiseArray = new float[Chunk.SIZE_X * Chunk.SIZE_Z];
        caveNoiseArray = new float[Chunk.SIZE_X * Chunk.SIZE_Y * Chunk.SIZE_Z];
    }

    public byte[] Generate(Chunk chunk)
    {
        int chunkX = chunk.chunkX;
        int chunkZ = chunk.chunkZ;

        // Clearing is required because the column loop leaves cave cells and everything above the
        // water level unwritten, and those cells must read as 0.
        Array.Clear(blockIDList, 0, blockIDList.Length);

        if (World.instance.isTutorial) {
            GenerateTutorialTerrain(chunkX, chunkZ, blockIDList);
            return this.blockIDList;
        } else if (World.instance.isInBossStage) {
            GenerateBossTerrain(chunk, blockIDList);
            return this.blockIDList;
        }

        // All five column noises must be filled before GenerateBiome, which reads them.
        baseNoise.Noise(chunkX, chunkZ, baseNoiseArray);
        riverNoise.Noise(chunkX, chunkZ, riverNoiseArray);
        temperatureNoise.Noise(chunkX, chunkZ, temperatureNoiseArray);
        humidityNoise.Noise(chunkX, chunkZ, humidityNoiseArray);
        heightNoise.Noise(chunkX, chunkZ, heightNoiseArray);

        GenerateBiome(chunkX, chunkZ);

        caveNoise.Noise(chunkX, chunkZ, caveNoiseArray);

        for (int i = 0; i < biomeList.Length; i++)
        {
            // Transposes from the x + z * SIZE_X order used here to x * SIZE_Z + z in the chunk:
            // for 16-wide chunks, i = 2 (x 2, z 0) is written to entry 32.
            chunk.biomeList[i % Chunk.SIZE_X * Chunk.SIZE_Z + i / Chunk.SIZE_X] = biomeList[i];
        }

        for (int x = 0; x < Chunk.SIZE_X; x++)
        {
            for (int z = 0; z < Chunk.SIZE_Z; z++)
            {
                int localPosition = x + z * Chunk.SIZE_X;

                int top = MathHelper.FastFloor(topHeight[localPosition]) + baseLevel;
                int terraintop = MathHelper.FastFloor(surfaceHeight[localPosition]) + baseLevel;
                int biomeID = biomeList[localPosition];

                // A per-column choice, taken modulo 3, that the biome uses to vary its surface
                // blocks.
                int decorationSelect = LCG.RandomDepth(chunkX, chunkZ, x, z) % 3;

                for (int y = 0; y < Chunk.SIZE_Y; y++)
                {
                    int blockIndex = (x << 11) + (y << 4) + z;

                    // Generate bedrock
                    if (y < 2)
                    {
                        blockIDList[blockIndex] = Block.bedrock.blockID;
                        continue;
                    }

                    float caveValue = caveNoiseArray[blockIndex];
                    // h is the depth below the column top: 10 or more is stone, 0 to 9 is biome
                    // surface, and negative is above ground.
                    int h = top - y;

                    if (h >= 10)
                    {
                        // stone layer
                        if (caveValue < 0.28f)
                        {
                            blockIDList[blockIndex] = Block.stone.blockID;
                        }
                    }
                    else if (h >= 0)
                    {

                        // Caves cut surface layers only where the top is raised more than 2 above
                        // the plain land, as on mountains; elsewhere the fixed value 1 is passed
                        // instead of the cave value.
                        if (top - terraintop > 2)
                        {
                            blockIDList[blockIndex] = Biome.biomeList[biomeID].GetSurfaceBlock(h, caveValue, decorationSelect);
                        }
                        else
                        {
                            blockIDList[blockIndex] = Biome.biomeList[biomeID].GetSurfaceBlock(h, 1, decorationSelect);
                        }
                    }
                    else if (y <= seaLevel + baseLevel) // water plane
                    {
                        blockIDList[blockIndex] = Block.water.blockID;
                    }
                    else
                    {
                        // Nothing higher in the column is written, so the loop stops; the cleared
                        // array already holds 0 there.
                        break;
                    }

                }
            }
        }

        return this.blockIDList;
    }

    /// <summary>
    /// Classifies each column in order: a river test first, then temperature, then humidity, then
    /// mountain raising from the height noise. Temperatures between -0.2 and 0.2 leave the entry at
    /// its cleared value.
    /// </summary>
    private void GenerateBiome(int chunkX, int chunkZ)
    {
        Array.Clear(biomeList, 0, biomeList.Length);

        for (int i = 0; i < this.surfaceHeight.Length; i++)
        {
            var riverValue = riverNoiseArray[i];
            var tempValue = temperatureNoiseArray[i];
            var humValue = humidityNoiseArray[i];
            var hValue = heightNoiseArray[i];

            // River Generator 
            float riverZoneHeight = 14f * Mathf.Sqrt(Mathf.Abs(riverValue * 2.11f)) - 1.45f;

            // riverZoneHeight grows with distance from the river noise's zero line: r = 0 gives
            // -1.45, and it stays below the river threshold of 1 only while |r| is under about
            // 0.0145. Relief is scaled by clamp01(riverZoneHeight * 0.1), so land flattens to
            // seaLevel near rivers.
            this.surfaceHeight[i] = seaLevel + this.seaLevel * ((baseNoiseArray[i] * 1.71f + 0.8f) / 2) * Mathf.Clamp01(riverZoneHeight * 0.1f);
            this.topHeight[i] = this.surfaceHeight[i];
            
            // river
            if (riverZoneHeight < 1.0f)
            {
                // River
                biomeList[i] = Biome.river.id;
                // With r = 0, surface is 32 and top is 32 - 16 = 16, so the bed lies 16 blocks
                // below the land and fills with water.
                this.topHeight[i] = this.surfaceHeight[i] - 16f * Mathf.Clamp01(1.0f - riverZoneHeight);
            }
            else
            {
                // temperature (south, north)
                if (tempValue < -0.2f)
                {
                    biomeList[i] = Biome.snow.id;
                }
                else if (tempValue > 0.2f)
                {
                    if (tempValue > 0.3f)
                    {
                        biomeList[i] = Biome.sandMountain.id;
                        // At temperature 0.4, sqrt(16.11 * 0.1) - 0.08 is about 1.19, which is
                        // clamped to 1. Dunes then rise up to 16 blocks, scaled by riverZoneHeight
                        // - 0.85 so that they fade out near rivers.
                        float sandHeight = Mathf.Clamp01(Mathf.Sqrt(16.11f * (tempValue - 0.3f)) - 0.08f);
                        riverZoneHeight -= 0.85f;
                        this.topHeight[i] = this.surfaceHeight[i] + 16f * sandHeight * Mathf.Clamp01(riverZoneHeight);
                    }
                    else
                    {
                        biomeList[i] = Biome.desert.id;
                    }
                }

                // humidity (extreme climate region)
                if (humValue > 0.14f || humValue < -0.14f)
                {
                    // Humidity beyond ±0.14 turns snow into corroded (above 0.24) or taiga, and
                    // plain into corroded or forest; strongly negative humidity therefore always
                    // gives taiga or forest.
                    if (biomeList[i] == Biome.snow.id)
                    {
                        if (humValue > 0.24f)
                        {
                            biomeList[i] = Biome.corroded.id;
                        }
                        else
                        {
                            biomeList[i] = Biome.taiga.id;
                        }
                    }
                    else if (biomeList[i] == Biome.plain.id)
                    {
                        if (humValue > 0.24f)
                        {
                            biomeList[i] = Biome.corroded.id;
                        }
                        else
                        {
                            biomeList[i] = Biome.forest.id;
                        }
                    }
                }

                // height
                if (biomeList[i] != Biome.desert.id && biomeList[i] != Biome.sandMountain.id)
                {
                    // Deserts and sand mountains are never raised, and rivers do not reach this
                    // branch.
                    if (Mathf.Abs(hValue) > 0.18f)
                    {
                        // Both factors are 0 at their thresholds and rise fast: |h| 0.25 gives
                        // sqrt(14.11 * 0.07) - 0.04 ≈ 0.95. The temperature factor uses distance
                        // from 0.2, so mountains rise least where temperature is near 0.2.
                        float tempValue3 = Mathf.Clamp01(Mathf.Sqrt(14.11f * Mathf.Abs(tempValue - 0.2f)) - 0.04f);
                        float hValue3 = Mathf.Clamp01(Mathf.Sqrt(14.11f * (Mathf.Abs(hValue) - 0.18f)) - 0.04f);

                        float hazerd = 1f;

                        if (Mathf.Abs(humValue) > 0.14f)
                        {
                            // Humidity beyond ±0.14 lowers the mountain, down to half height once
                            // |hum| passes about 0.18.
                            hazerd = 1.0f - Mathf.Clamp01(Mathf.Sqrt(25.34f * (Mathf.Abs(humValue) - 0.14f))) * 0.5f;
                        }

                        var tempValueSqure = tempValue3 * tempValue3 * tempValue3;
                        tempValue3 = 1.2f * tempValueSqure;
                        var hValueSqure = hValue3 * hValue3 * hValue3;
                        // Cubing and then scaling by 1.2 keeps low factors near 0, while values
                        // above about 0.94 exceed 1 before the final clamp.
                        hValue3 = 1.2f * hValueSqure;

                        riverZoneHeight -= 0.85f;
                        var v = riverZoneHeight * riverZoneHeight * riverZoneHeight;

                        // This S-curve maps x to x³ / (x³ + (1 - x)³), giving 0.5 at x = 0.5. Here
                        // riverZoneHeight is at least 1, so x starts at 0.15, which gives about
                        // 0.005; mountains therefore barely rise beside rivers.
                        riverZoneHeight = v / (v + (1.0f - riverZoneHeight) * (1.0f - riverZoneHeight) * (1.0f - riverZoneHeight));
                        this.topHeight[i] = this.surfaceHeight[i] + 32.0f * Mathf.Clamp01(tempValue3 * hValue3 * Mathf.Clamp01(riverZoneHeight) * hazerd);

                        if (biomeList[i] == Biome.forest.id)
                        {
                            biomeList[i] = Biome.jungle.id;
                        }
                        else if (biomeList[i] == Biome.snow.id)
                        {
                            biomeList[i] = Biome.snowMountain.id;
                        }
                        else if (biomeList[i] != Biome.taiga.id)
                        {
                            // Taiga keeps its id though its height was raised; every other biome
                            // reaching here, corroded included, becomes mountain.
                            biomeList[i] = Biome.mountain.id;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Seeds a Random from the chunk coordinates, so a chunk is decorated the same way whenever it
    /// is populated. The chunk's last biome entry decides the biome used for the chunk-wide
    /// populate and the animal spawn.
    /// </summary>
    public void Populate(Chunk chunk)
    {
        int lastBiomeID = chunk.biomeList[chunk.biomeList.Length - 1];
        Biome lastBiome = Biome.biomeList[lastBiomeID];

        System.Random rand = new System.Random(GlobalData.GenerateSeed(chunk.chunkX, chunk.chunkZ));

        if (World.instance.isTutorial)
        {
            this.PopulateTutorial(chunk, rand);
            return;
        }

        lastBiome.Populate(chunk, rand);

        for (int x = 0; x < Chunk.SIZE_X; x++)
        {
            for (int z = 0; z < Chunk.SIZE_Z; z++)
            {
                // Snowy biomes get snow on the air cell at the precipitation height, but only
                // above a solid block that is not already solid snow.
                int precipitationHeight = chunk.UpdateAndGetPrecipitationHeight(x, z);
                Biome biome = Biome.biomeList[chunk.GetBiomeAt(x, z)];
                if(biome.id == Biome.snow.id || biome.id == Biome.taiga.id || biome.id == Biome.snowMountain.id)
                {
                    BlockType lastBlock = chunk.GetBlockType(x, precipitationHeight - 1, z);
                    BlockType curBlock = chunk.GetBlockType(x, precipitationHeight, z);
                    if (curBlock == BlockType.Air && Block.IsSolid(lastBlock) && lastBlock != BlockType.SolidSnow)
                    {
                        chunk.SetBlockType(x, precipitationHeight, z, BlockType.Snow);
                    }
                }
            }
        }

        int creatureX = chunk.chunkX * Chunk.SIZE_X + Chunk.SIZE_X / 2;
        int creatureZ = chunk.chunkZ * Chunk.SIZE_Z + Chunk.SIZE_Z / 2;
        AnimalCreator.instance.SpawnAnimalsOnChunkLoaded(World.instance.map, rand, lastBiome,
            creatureX, creatureZ);
        
        chunk.isTerrainPopulated = true;
    }


    /// <summary>
    /// Builds a square island centred on world block 64, spanning chunks 2 to 5 on each axis,
    /// inside a ring of air-wall chunks at 1 and 6. In chunks 2 and 5, columns with negative
    /// erosion noise become full-height air walls.
    /// </summary>
    private void GenerateTutorialTerrain(int chunkX, int chunkZ, byte[] blockIdList)
    {
        if (chunkX == 1 || chunkX == 6 || chunkZ == 1 || chunkZ == 6)
        {
            for (int x = 0; x < Chunk.SIZE_X; x++)
            {
                for (int z = 0; z < Chunk.SIZE_Z; z++)
                {
                    for (int y = 0; y < Chunk.SIZE_Y; y++)
                    {
                        int blockIndex = (x << 11) + (y << 4) + z;
                        blockIdList[blockIndex] = Block.airWall.blockID;
                    }
                }
            }
            return;
        }

        if (chunkX == 2 || chunkX == 5 || chunkZ == 2 || chunkZ == 5)
        {
            // heightNoiseArray is reused as the erosion mask, since the normal terrain path does
            // not run in tutorial mode.
            erosionNoise.ErosionForTutorial(chunkX, chunkZ, heightNoiseArray);
        }

        int height = 32;
        for (int x = 0; x < Chunk.SIZE_X; x++)
        {
            for (int z = 0; z < Chunk.SIZE_Z; z++)
            {
                if (chunkX == 2 || chunkX == 5 || chunkZ == 2 || chunkZ == 5)
                {
                    int noiseIdx = x + z * Chunk.SIZE_X;
                    if (heightNoiseArray[noiseIdx] < 0)
                    {
                        for (int y = 0; y < Chunk.SIZE_Y; y++)
                        {
                            int blockIndex = (x << 11) + (y << 4) + z;
                            blockIdList[blockIndex] = Block.airWall.blockID;
                        }
                        continue;
                    }
                }

                // The larger axis distance from block 64, in units of 8 blocks, sets how high the
                // air-wall underside reaches: decayValue = 15 + floor(d²).
                var decayValueX = (((chunkX << 4) + x) - 64) / 8f;
                var decayValueZ = (((chunkZ << 4) + z) - 64) / 8f;

                var maxDValue = Mathf.Max(Mathf.Abs(decayValueX), Mathf.Abs(decayValueZ));
                var decayValue = 15 + (int) (maxDValue * maxDValue);

                for (int y = 0; y < Chunk.SIZE_Y; y++)
                {
                    int blockIndex = (x << 11) + (y << 4) + z;

                    // Order matters: y 32 is set to grassland before the decay test, so grass
                    // covers every column that is not eroded. At the centre decay is 15, giving
                    // air walls at y 0-14 and bedrock at 15-31. At 40 blocks out, decay is 40, so
                    // every cell below y 40 except the grass is air wall.
                    if (y > 120)
                    {
                        blockIdList[blockIndex] = Block.airWall.blockID;
                    }
                    else if (y == height)
                    {
                        blockIdList[blockIndex] = Block.grassland.blockID;
                    }
                    else if (y < decayValue)
                    {
                        blockIdList[blockIndex] = Block.airWall.blockID;
                    }
                    else if (y < height)
                    {
                        blockIdList[blockIndex] = Block.bedrock.blockID;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans every tutorial map row for each chunk and keeps rows whose world x and z fall in it.
    /// Column 0 is the kind, columns 1-3 are world coordinates, column 4 is an id, and column 5 is
    /// the chest quantity. x &gt;&gt; 4 floors, so x = -1 belongs to chunk -1, and x &amp; 15 gives
    /// the local coordinate.
    /// </summary>
    public void PopulateTutorial(Chunk chunk, System.Random rand)
    {
        foreach (string[] cols in SaveHelper.ReadTutorialMap())
        {
            int x = int.Parse(cols[1]), y = int.Parse(cols[2]), z = int.Parse(cols[3]), id = int.Parse(cols[4]);
            if (x >> 4 != chunk.chunkX || z >> 4 != chunk.chunkZ)
                continue;
            if (cols[0] == "block")
            {
                chunk.SetBlockType(x & 15, y, z & 15, (BlockType)id);
            }
            else if (cols[0] == "chest")
            {
                // A chest is registered on the first row at its position; later rows for that
                // position add to it.
                Vector3i key = new Vector3i(x, y, z);
                (World.instance.chestPackageController.GetPackage(key) ?? World.instance.chestPackageController.Register(key)).AddItem(id, int.Parse(cols[5]));
            }
            else if (cols[0] == "animal")
            {
                // The animal spawns at its block centre with the maxHealth of the entity
                // registered under the same id.
                AnimalCreator.instance.AddCreateRequest(new AnimalCreateRequest((AnimalType)id, new Vector3(x + 0.5f, y, z + 0.5f), Quaternion.identity,
                    ((EntityLiving)EntityFactory.instance.GetEntityByID(id)).maxHealth, 0));
            }
        }
        chunk.isTerrainPopulated = true;
    }

    /// <summary>
    /// Builds the boss arena. Chunks -4 and 3 on either axis are solid air wall, chunks -3 and 2
    /// get eroded edges, and the rest is ground of the boss dungeon's biome with no bedrock or
    /// water. The stage seed offsets the noise so that each stage's ground differs.
    /// </summary>
    public void GenerateBossTerrain(Chunk chunk, byte[] blockIdList) {
        int biomeID = World.instance.bossDungeonInfo.biomeID;

        int chunkX = chunk.chunkX;
        int chunkZ = chunk.chunkZ;

        if (chunkX == -4 || chunkX == 3 || chunkZ == -4 || chunkZ == 3)
        {
            for (int x = 0; x < Chunk.SIZE_X; x++)
            {
                for (int z = 0; z < Chunk.SIZE_Z; z++)
                {
                    for (int y = 0; y < Chunk.SIZE_Y; y++)
                    {
                        int blockIndex = (x << 11) + (y << 4) + z;
                        blockIdList[blockIndex] = Block.airWall.blockID;
                    }
                }
            }
            return;
        }
        platBaseNoise.Noise(chunkX + World.instance.bossStageSeed, chunkZ + World.instance.bossStageSeed, baseNoiseArray);

        for (int i = 0; i < biomeList.Length; i++)
        {
            chunk.biomeList[i] = biomeID;
                
        }

        for (int i = 0; i < this.surfaceHeight.Length; i++)
        {
            // seaLevel / 2 is integer division, giving 16, so heights are 16 + 14.08 * noise.
            this.surfaceHeight[i] = seaLevel / 2 + this.seaLevel * baseNoiseArray[i] * 0.44f;
        }

        if (chunkX == -3 || chunkX == 2 || chunkZ == -3 || chunkZ == 2)
        {
            erosionNoise.Erosion(chunkX, chunkZ, heightNoiseArray);
        }

        for (int x = 0; x < Chunk.SIZE_X; x++)
        {
            for (int z = 0; z < Chunk.SIZE_Z; z++)
            {
                if (chunkX == -3 || chunkX == 2 || chunkZ == -3 || chunkZ == 2)
                {
                    int noiseIdx = x + z * Chunk.SIZE_X;
                    if (heightNoiseArray[noiseIdx] < 0)
                    {
                        for (int y = 0; y < Chunk.SIZE_Y; y++)
                        {
                            int blockIndex = (x << 11) + (y << 4) + z;
                            blockIdList[blockIndex] = Block.airWall.blockID;
                        }
                        continue;
                    }
                }

                // generate terrain
                int localPosition = x + z * Chunk.SIZE_X;
                // Fills every y below the fractional height: with height 20.5, y 0-20 are filled
                // and y 20 has depth 0.
                for (int y = 0; y < this.surfaceHeight[localPosition]; ++y)
                {
                    int blockIndex = (x << 11) + (y << 4) + z;
                    blockIdList[blockIndex] = Biome.biomeList[biomeID].GetSurfaceBlock(MathHelper.FastFloor(this.surfaceHeight[localPosition]) - y,
                        1, 0);
                }

                // y 120 and above is capped with air walls.
                for (int y = 120; y < Chunk.SIZE_Y; ++y)
                {
                    int blockIndex = (x << 11) + (y << 4) + z;
                    blockIdList[blockIndex] = Block.airWall.blockID;
                }
            }
        }
    }
}
