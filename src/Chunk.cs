/*
 * Holds one 16 x 128 x 16 column of the world. Block ids, packed light nibbles and metadata live
 * in flat byte arrays, alongside per-column height and precipitation caches, per-material mesh
 * buffers, and the entities and chest packages inside the column. Every block array uses the index
 * (x << 11) | (y << 4) | z, with x and z in 0..15 and y in 0..127. SetBlockType keeps
 * updateBlockList in step with the ids, and the tick methods walk that list. RandomUpdateTick and
 * the spawn methods sample random columns and return early while needGenMesh is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Chunk
{
    public const int SIZE_X_BITS = 4;
    public const int SIZE_Y_BITS = 7;
    public const int SIZE_Z_BITS = 4;
    /// <summary>
    /// 11 is the shift that puts x above the y and z bits of a block index.
    /// </summary>
    public const int SIZE_YZ_BITS = SIZE_Y_BITS + SIZE_Z_BITS;
    public const int SIZE_X = 1 << SIZE_X_BITS;
    public const int SIZE_Y = 1 << SIZE_Y_BITS;
    public const int SIZE_Z = 1 << SIZE_Z_BITS;
    public const int SIZE_X_MASK = SIZE_X - 1;
    public const int SIZE_Y_MASK = SIZE_Y - 1;
    public const int SIZE_Z_MASK = SIZE_Z - 1;
    /// <summary>
    /// Each block array has 32768 entries. Example index: x 3, y 64, z 5 gives 6144 | 1024 | 5 =
    /// 7173.
    /// </summary>
    public const int BLOCKS_COUNT = SIZE_X * SIZE_Y * SIZE_Z;

    public readonly List<Vector3i> TopSoilBlocks = new List<Vector3i>();

    //clientSide
    public int[] heightMap;
    /// <summary>
    /// Column arrays here, heightMap included, are indexed x * SIZE_Z + z. Biomes start at 1 in
    /// InitializeBlocks.
    /// </summary>
    public int[] biomeList;
    /// <summary>
    /// -1 marks a column whose value is not computed yet. A computed value is one above the top
    /// non-air block, so an all-air column gets 0.
    /// </summary>
    public int[] precipitationHeightMap;
    public List<Entity> entityList;
    public List<KeyValuePair<Vector3i, ItemPackage>> chestList;

    public int chunkX;
    public int chunkZ;
    /// <summary>
    /// index by material
    /// </summary>
    public BetterList<Vector3>[] verticeMap;
    /// <summary>
    /// index by material
    /// </summary>
    public BetterList<int>[] indeiceMap;
    /// <summary>
    /// index by material
    /// </summary>
    public BetterList<Vector2>[] uvMap;
    /// <summary>
    /// index by material
    /// </summary>
    public BetterList<Color32>[] colorMap;

    /// <summary>
    /// index by material
    /// </summary>
    public int[] genMeshVerticeIndexList;

    public int genTextureIndex;

    public bool needGenMesh = true;
    public ChunkGameObject chunkGameObject;

    public bool isBlockDirty;
    public bool markedUpdate;
    public bool isLightDirt;
    public bool isTerrainPopulated;

    //storage
    public byte[] blockIds;
    /// <summary>
    /// The low nibble is sky light and the high nibble is block light.
    /// </summary>
    public byte[] lights;
    public byte[] blockMetaDatas;
    public int lastUpdateTicks;
    /// <summary>
    /// Holds block indexes of blocks whose NeedUpdate is true; UpdateTick ticks each of them.
    /// </summary>
    public BetterList<int> updateBlockList;

    // 区块的海拔高度
    public int maxPrecipitationHeight;

    public Chunk(int x, int z)
    {
        this.chunkX = x;
        this.chunkZ = z;

        InitializeBlocks();

        // Each material gets its own vertex, index, uv and colour buffer plus a vertex counter.
        int materialCount = MonoInstance<BlockMaterialController>.instance.materialCount;

        verticeMap = new BetterList<Vector3>[materialCount];
        indeiceMap = new BetterList<int>[materialCount];
        uvMap = new BetterList<Vector2>[materialCount];
        colorMap = new BetterList<Color32>[materialCount];
        genMeshVerticeIndexList = new int[materialCount];
        for (int i = 0; i < materialCount; i++)
        {
            verticeMap[i] = new BetterList<Vector3>();
            indeiceMap[i] = new BetterList<int>();
            uvMap[i] = new BetterList<Vector2>();
            colorMap[i] = new BetterList<Color32>();
        }
    }

    #region Terrain
    public void UpdateHeightMap()
    {
        for (int i = 0; i < SIZE_X; i++)
        {
            for (int j = 0; j < SIZE_Z; j++)
            {
                // Clears the precipitation cache so the next GetPrecipitationHeight rescans this
                // column.
                precipitationHeightMap[i * SIZE_Z + j] = -1;
                int k = SIZE_Y_MASK;
                for (; k >= 0; k--)
                {
                    if (GetBlockType(i, k, j) != BlockType.Air)
                    {
                        break;
                    }
                }
                // Stores the y of the highest non-air block, or -1 when the whole column is air.
                this.heightMap[i * SIZE_Z + j] = k;
            }
        }
    }

    public void UpdateHeightMap(int x, int z)
    {
        int height = SIZE_Y_MASK;
        for (; height >= 0; height--)
        {
            // Unlike the full pass, this stops only at a block that renders as a normal block.
            // Other non-air blocks are passed over, so the two passes can give different heights.
            if (GetBlock(x, height, z).RenderAsNormalBlock())
            {
                break;
            }
        }
        heightMap[x * SIZE_Z + z] = height;
    }

    /// <summary>
    /// update and return precipitationHeightMap[x * 16 + z]
    /// </summary>
    public int UpdateAndGetPrecipitationHeight(int x, int z)
    {
        int height = SIZE_Y_MASK;

        for (; height >= 0; height--)
        {
            if (GetBlockType(x, height, z) != BlockType.Air)
            {
                break;
            }
        }
        precipitationHeightMap[x * SIZE_Z + z] = height + 1;

        // maxPrecipitationHeight only rises; a lower recomputed column never reduces it.
        if (height + 1 > maxPrecipitationHeight)
        {
            maxPrecipitationHeight = height + 1;
        }

        return precipitationHeightMap[x * SIZE_Z + z];
    }

    /// <summary>
    /// get precipitationHeightMap[x * 16 + z]
    /// </summary>
    public int GetPrecipitationHeight(int x, int z)
    {
        int result = precipitationHeightMap[x * SIZE_Z + z];
        // A negative value means uncached; the scan runs once and its result is kept.
        if (result < 0)
        {
            int height = SIZE_Y_MASK;
            for (; height >= 0; height--)
            {
                if (GetBlockType(x, height, z) != BlockType.Air)
                {
                    break;
                }
            }
            precipitationHeightMap[x * SIZE_Z + z] = height + 1;
            result = precipitationHeightMap[x * SIZE_Z + z];

            if (result > maxPrecipitationHeight)
            {
                maxPrecipitationHeight = result;
            }
        }
        return result;
    }

    /// <summary>
    /// 是否包含空气墙，BOSS關卡用的
    /// </summary>
    public int GetPrecipitationHeightInBossStage(int x, int z)
    {
        int result = precipitationHeightMap[x * SIZE_Z + z];
        if (result < 0)
        {
            int height = SIZE_Y_MASK;
            for (; height >= 0; height--)
            {
                // Air walls count as empty here. This method shares precipitationHeightMap with
                // GetPrecipitationHeight, so whichever one fills a column first decides the cached
                // value both return.
                if (GetBlockType(x, height, z) != BlockType.Air && GetBlockType(x, height, z) != BlockType.AirWall)
                {
                    break;
                }
            }
            precipitationHeightMap[x * SIZE_Z + z] = height + 1;
            result = precipitationHeightMap[x * SIZE_Z + z];

            if (result > maxPrecipitationHeight)
            {
                maxPrecipitationHeight = result;
            }
        }
        return result;
    }
    #endregion

    #region Block
    public Block GetBlock(int x, int y, int z)
    {
        // blockIds holds ids into Block.blocks; see BLOCKS_COUNT for the index layout.
        return Block.blocks[blockIds[(x << 11) | (y << 4) | z]];
    }

    public BlockType GetBlockType(int x, int y, int z)
    {
        return (BlockType)blockIds[(x << 11) | (y << 4) | z];
    }

    public void SetBlockType(int x, int y, int z, BlockType type)
    {
        int location = (x << 11) | (y << 4) | z;
        // The old block's entry must be dropped before its id is overwritten, because only the old
        // id tells whether it was listed.
        if (Block.blocks[this.blockIds[location]].NeedUpdate())
        {
            this.updateBlockList.Remove(location);
        }

        this.blockIds[location] = (byte)type;
        if (Block.blocks[(byte)type].NeedUpdate())
        {
            this.updateBlockList.Add(location);
        }
    }

    public void SetBlockList(byte[] blockIDList)
    {
        // Copies blockIDList.Length bytes from the start, so a source longer than 32768 makes
        // Array.Copy throw. updateBlockList, heights and lights are left as they are.
        System.Array.Copy(blockIDList, blockIds, blockIDList.Length);
    }
    #endregion

    #region Light
    public byte GetSkyLight(int x, int y, int z)
    {
        return (byte)(lights[(x << 11) | (y << 4) | z] & 0xF);
    }

    public void SetSkyLight(int x, int y, int z, byte light)
    {
        int location = (x << 11) | (y << 4) | (z);

        byte data = lights[location];

        // light must be 0..15; higher bits would spill into the block-light nibble.
        data &= 0xF0;
        data |= light;

        lights[location] = data;
    }

    public byte GetBlockLight(int x, int y, int z)
    {
        return (byte)(lights[(x << 11) | (y << 4) | z] >> 4);
    }

    public void SetBlockLight(int x, int y, int z, byte light)
    {
        int location = (x << 11) | (y << 4) | z;

        byte data = lights[location];

        data &= 0x0F;
        // The byte shift drops bits above the nibble, so a light of 17 is stored as 1.
        light <<= 4;
        data |= light;

        lights[location] = data;
    }

    public byte GetLightValue(int x, int y, int z)
    {
        int location = (x << 11) | (y << 4) | z;

        byte data = lights[location];
        int skyLight = (data & 0x0F);
        // Example: sky 15 with a reduce of 11 gives 4, so a block light of 7 wins and 7 is
        // returned.
        skyLight = Mathf.Max(0, skyLight - MonoInstance<DayNightCycleController>.instance.SkyLightReduce);
        int blockLight = (data & 0xF0) >> 4;

        return (byte)((skyLight > blockLight) ? skyLight : blockLight);
    }
    #endregion

    #region MetaData
    public int GetBlockMetaData(int x, int y, int z)
    {
        return (blockMetaDatas[(x << 11) | (y << 4) | z]);
    }

    public void SetBlockMetaData(int x, int y, int z, int data)
    {
        // Values above 255 wrap when cast to byte.
        blockMetaDatas[(x << 11) | (y << 4) | z] = (byte)data;
    }
    #endregion

    #region Entity and Chest
    public void AddEntity(Entity entity)
    {
        // Only the list insert is locked; SetSavedChunk runs after the lock is released.
        lock (entityList)
        this.entityList.Add(entity);
        entity.SetSavedChunk(this);
    }

    public void RemoveEntity(Entity entity)
    {
        lock (entityList)
        if (this.entityList.Remove(entity))
        {
            // SetUnsaved runs only if the entity was actually in this list.
            entity.SetUnsaved();
        }
    }

    public void AddChestPackage(Vector3i key, ItemPackage package)
    {
        KeyValuePair<Vector3i, ItemPackage> data = new KeyValuePair<Vector3i, ItemPackage>(key, package);

        this.chestList.Add(data);
    }

    public void RemoveChestPackage(Vector3i key, ItemPackage package)
    {
        // KeyValuePair is a value type, so this pair matches the stored one when its key and
        // package compare equal to those given to AddChestPackage.
        KeyValuePair<Vector3i, ItemPackage> data = new KeyValuePair<Vector3i, ItemPackage>(key, package);

        this.chestList.Remove(data);
    }
    #endregion

    public int GetBiomeAt(int x, int z)
    {
        return this.biomeList[x * SIZE_Z + z];
    }

    #region Initialize And Reset
    private void InitializeBlocks()
    {
        blockIds = new byte[BLOCKS_COUNT];
        lights = new byte[BLOCKS_COUNT];
        blockMetaDatas = new byte[BLOCKS_COUNT];
        lastUpdateTicks = 0;
        updateBlockList = new BetterList<int>();

        this.heightMap = new int[SIZE_X * SIZE_Z];
        this.biomeList = new int[SIZE_X * SIZE_Z];
        this.precipitationHeightMap = new int[SIZE_X * SIZE_Z];
        for (int i = 0; i < SIZE_X; i++)
        {
            for (int j = 0; j < SIZE_Z; j++)
            {
                // Every column starts in biome 1 with an uncomputed precipitation height.
                this.biomeList[i * SIZE_Z + j] = 1;
                this.precipitationHeightMap[i * SIZE_Z + j] = -1;
            }
        }

        this.entityList = new List<Entity>();
        this.chestList = new List<KeyValuePair<Vector3i, ItemPackage>>();

    }

    public int GetHeight(int x, int z)
    {
        return this.heightMap[x * SIZE_Z + z];
    }

    public void SetHeight(int x, int z, int height)
    {
        this.heightMap[x * SIZE_Z + z] = height;
    }

    public void Reset()
    {
        // Block, light and metadata arrays are kept; only mesh, tick and content state is reset.
        // Chest entries are dropped here without going through ChestPackageController.
        this.needGenMesh = true;
        isTerrainPopulated = false;

        this.chunkGameObject.Reset();
        this.lastUpdateTicks = 0;
        this.updateBlockList.Clear();

        this.entityList.Clear();
        this.chestList.Clear();
    }

    public void Unload()
    {
        this.TopSoilBlocks.Clear();
        // TopSoilBlocks is emptied before the chunk is handed to ChunkProvider.SaveChunk.
        MonoInstance<ChunkProvider>.instance.SaveChunk(this, true);
    }

    /// <summary>
    /// Zeroes every per-material vertex counter and empties the buffers, keeping the lists
    /// allocated for the next mesh build.
    /// </summary>
    public void ResetGenMeshData()
    {
        for (int i = 0; i < genMeshVerticeIndexList.Length; i++)
        {
            this.genMeshVerticeIndexList[i] = 0;
        }

        for (int i = 0; i < verticeMap.Length; i++)
        {
            this.verticeMap[i].Clear();
            this.uvMap[i].Clear();
            this.colorMap[i].Clear();
            this.indeiceMap[i].Clear();
        }
    }

    public void SetPos(int x, int z)
    {
        this.chunkX = x;
        this.chunkZ = z;
    }

    public void SetX(int x)
    {
        this.chunkX = x;
    }

    public void SetZ(int z)
    {
        this.chunkZ = z;
    }

    public override string ToString()
    {
        // Chunk (2, -1) gives "Chunk_2,-1".
        return String.Format("Chunk_{0},{1}", chunkX, chunkZ);
    }
    #endregion

    #region spawn
    public void UpdateTick(World world)
    {
        // Records the tick so UpdateTickAfterLoadFromFile can later measure elapsed time.
        this.lastUpdateTicks = world.timeTicks;

        for (int i = 0; i < this.updateBlockList.size; i++)
        {
            int location = this.updateBlockList[i];

            // Decodes the index back to x, y and z; 7173 gives 3, 64, 5.
            Block.blocks[this.blockIds[location]].UpdateTick(world, this, (location >> 11) & 0xF, (location >> 4) & 0x7F, location & 0xF);
        }
    }

    public void RandomUpdateTick(World world)
    {
        if (needGenMesh)
            return;

        for (int i = 0; i < 2; i++)
        {
            // Bits 0-3 of the random value give x and bits 6-9 give z; the other bits are ignored.
            int seek = MonoInstance<World>.instance.worldRandom.Next(65536);//smaller = quicker
            int x = seek & 0x0F;
            int z = (seek >> 6) & 0x0F;
            // i = 0 picks the top block of the column and i = 1 the cell above it. An all-air
            // column has height -1, so only y = 0 is tried.
            int y = this.heightMap[x * SIZE_Z + z] + i;
            if (y < 0 || y >= SIZE_Y) continue;

            int location = (x << 11) | (y << 4) | z;
            Block block = Block.blocks[this.blockIds[location]];
            if (block.NeedRandomUpdate())
            {
                block.UpdateTick(world, this, x, y, z);
            }
        }
    }

    public void SpawnMonster(World world)
    {
        if (needGenMesh)
            return;

        int seek = MonoInstance<World>.instance.worldRandom.Next(65536);//smaller = quicker
        // Clamping x and z to 2..15 keeps x - 1 and z - 1 inside the chunk for the 2 x 2 height
        // check below.
        int x = Mathf.Clamp(seek & 0x0F, 2, 15);//character has at least 4 blocks away
        int z = Mathf.Clamp((seek >> 6) & 0x0F, 2, 15);

        Biome biome = Biome.biomeList[this.biomeList[x * SIZE_Z + z]];

        List<EntityGroupEntry> monsterList = biome.GetSpawnListByType(EntityLivingType.Monster);
        if (monsterList.Count < 1)
        {
            return;
        }

        // Gives the offset in chunks from the chunk holding the player.
        int xDistance = MonoInstance<World>.instance.playerInChunkX - this.chunkX;
        int zDistance = MonoInstance<World>.instance.playerInChunkZ - this.chunkZ;


        int delta = 1;        
        // The chance is halved when the product of the offsets exceeds 4; offsets 3 and 2 give 6,
        // so 500 per mille becomes 250. When either offset is 0 the product is 0 and the full
        // chance applies.
        if (Mathf.Abs(xDistance*zDistance) > 4)
        {
            delta = 2;
        }

        // Each call moves to the next monster in the biome's list, so candidates are tried in
        // turn, not at random. The index is stored on the Biome and shared by all chunks using it.
        biome.monsterSpawnIndex = (biome.monsterSpawnIndex + 1) % monsterList.Count;
        if (MonoInstance<World>.instance.worldRandom.Next(1000) < monsterList[biome.monsterSpawnIndex].probabilityPermillage/delta)
        {
            EntityLiving entity = MonoInstance<EntityFactory>.instance.GetEntityByID(monsterList[biome.monsterSpawnIndex].entityID) as EntityLiving;

            // The factory entity only supplies type, health and last tick. Creation stops when
            // that type is at its limit.
            if (MonoInstance<AnimalCreator>.instance.GetCurrentCount(entity.animalType) >= MonoInstance<AnimalCreator>.instance.GetMaxCount(entity.animalType))
            {
                return;
            }

            int y = 0;

            for (int i = 0; i < 2; i++)
            {
                int x1 = x - i;

                for (int j = 0; j < 2; j++)
                {
                    int z1 = z - j;

                    // Takes the highest of the four columns x-1..x, z-1..z so the spawn point sits
                    // above all of them. y starts at 0, so all-air columns give 0.
                    int height = this.heightMap[x1 * SIZE_Z + z1];

                    if (y < height)
                    {
                        y = height;
                    }
                }

            }

            // Uses world block coordinates minus centerAxis; chunkX 2, x 5 and centerAxis.x 32
            // give 5.
            Vector3 position = new Vector3(x + (this.chunkX << 4) - MonoInstance<World>.instance.centerAxis.x,
                                                    y + 1,
                                                    z + (this.chunkZ << 4) - MonoInstance<World>.instance.centerAxis.z);

            MonoInstance<AnimalCreator>.instance.AddCreateRequest(new AnimalCreateRequest(entity.animalType, position, Quaternion.identity, entity.maxHealth, entity.lastTimeTick));
        }
    }

    public void SpawnAnimal()
    {
        if (needGenMesh)
            return;

        // Unlike SpawnMonster, this checks the total animal limit, and does so before a column is
        // picked.
        if (MonoInstance<AnimalCreator>.instance.GetCurrentAnimalCount() >= MonoInstance<AnimalCreator>.instance.GetMaxAnimalCount())
        {
            return;
        }

        int seek = MonoInstance<World>.instance.worldRandom.Next(65536);//smaller = quicker
        int x = Mathf.Clamp(seek & 0x0F, 2, 15);//character has at least 4 blocks away
        int z = Mathf.Clamp((seek >> 6) & 0x0F, 2, 15);

        Biome biome = Biome.biomeList[this.biomeList[x * SIZE_Z + z]];

        List<EntityGroupEntry> animalList = biome.GetSpawnListByType(EntityLivingType.Animal);
        if (animalList.Count < 1)
        {
            return;
        }

        // Picks an animal uniformly at random, with no per-entry chance and no player distance
        // factor.
        int index = MonoInstance<World>.instance.worldRandom.Next(animalList.Count);
        EntityLiving entity = MonoInstance<EntityFactory>.instance.GetEntityByID(animalList[index].entityID) as EntityLiving;

        int y = 0;

        for (int i = 0; i < 2; i++)
        {
            int x1 = x - i;

            for (int j = 0; j < 2; j++)
            {
                int z1 = z - j;

                int height = this.heightMap[x1 * SIZE_Z + z1];

                if (y < height)
                {
                    y = height;
                }
            }

        }

        Vector3 position = new Vector3(x + (this.chunkX << 4) - MonoInstance<World>.instance.centerAxis.x,
                                                y + 1,
                                                z + (this.chunkZ << 4) - MonoInstance<World>.instance.centerAxis.z);

        MonoInstance<AnimalCreator>.instance.AddCreateRequest(new AnimalCreateRequest(entity.animalType, position, Quaternion.identity, entity.maxHealth, entity.lastTimeTick));
    }



    public void UpdateTickAfterLoadFromFile(World world)
    {
        //Shadow copy to current time, It's separate from world time for update entity
        int currentTime = world.timeTicks - this.lastUpdateTicks;

        // The elapsed count above reads lastUpdateTicks before it moves to the current tick; saved
        // at 1000 and loaded at 1600 gives 600.
        this.lastUpdateTicks = world.timeTicks;

        for (int i = 0; i < this.updateBlockList.size; i++)
        {
            int location = this.updateBlockList[i];

            // Decodes the index the same way as UpdateTick and passes the elapsed ticks so each
            // block can catch up.
            Block.blocks[this.blockIds[location]].UpdateTick(world, this, (location >> 11) & 0xF, (location >> 4) & 0x7F, location & 0xF, currentTime);
        }
    }
    #endregion
}
