/*
 * Persists chunks to region files and restores them, one file per 32-by-32 area of chunk
 * coordinates. Each chunk's blocks, column heights, biomes, entities and chest inventories are
 * packed into an NBT compound, LZ4-compressed and written into that chunk's slot in the file.
 * Batch saves and loads first group chunks by region, so each group opens its file once; the
 * single-chunk calls open and close a file per chunk. The root directory is set in Awake, so every
 * call that builds a path depends on Awake having run.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using LibNbt;
using LibNbt.Tags;
using LZ4Sharp;

public class ChunkProvider : MonoInstance<ChunkProvider>
{
    private const int BUFFER_SIZE = 4096;
    /// <summary>
    /// A region width of 32 chunks matches the shift of 5 used for region indices and the 0x1F mask
    /// used for a chunk's slot inside its region.
    /// </summary>
    const int REGION_SIZE_X = 32;
    const int REGION_SIZE_Z = 32;
    const int REGION_SIZE_SHIFT_X = 5;
    const int REGION_SIZE_SHIFT_Z = 5;
    const int REGION_BITS_X = 4;
    const int REGION_BITS_Y = 8;

    private ILZ4Compressor compressor;

    string regionFilePathRoot = "MyData/Region/";

    void Awake()
    {
        base.Awake();

        if (MonoInstance<World>.instance.isTutorial)
        {
            // Tutorial worlds live under their own save root, with "Tutorial" prefixed to the
            // world id.
            regionFilePathRoot = SaveHelper.tutorialSavePathRoot + "Tutorial" + GlobalData.worldID.ToString() + "/Region/";
        }
        else
        {
            regionFilePathRoot = SaveHelper.savePathRoot + GlobalData.worldID.ToString() + "/Region/";
        }

        compressor = LZ4CompressorFactory.CreateNew();
    }

    string GetRegionFileName(int chunkX, int chunkZ)
    {
        // The arithmetic shift floors negative coordinates too. For example, chunkX 37 and chunkZ
        // -1 give regions 1 and -1, so the file is the root plus "1.-1.region".
        return regionFilePathRoot + (chunkX >> REGION_SIZE_SHIFT_X) + "." + (chunkZ >> REGION_SIZE_SHIFT_Z) + ".region";
    }

    public bool IsChunkExist(int chunkX, int chunkZ)
    {
        return false;
    }

    /// <summary>
    /// Expects a non-empty list whose chunks all share one region, as GroupChunks produces, so the
    /// first chunk can name the file. The scratch arrays are reused for every chunk because
    /// SaveChunkToFile overwrites every entry and serializes them before returning.
    /// </summary>
    void SaveGroupedChunks(List<Chunk> chunks, bool needRecycle = true)
    {
        byte[] blockTypeData = new byte[Chunk.BLOCKS_COUNT];
        byte[] blockMetaData = new byte[Chunk.BLOCKS_COUNT];
        byte[] blockHeightData = new byte[Chunk.SIZE_X * Chunk.SIZE_Z];
        byte[] blockBiomeData = new byte[Chunk.SIZE_X * Chunk.SIZE_Z];
        byte[] buffer = new byte[BUFFER_SIZE];

        int chunkX = chunks[0].chunkX;
        int chunkZ = chunks[0].chunkZ;

        RegionFile regionFile = new RegionFile(GetRegionFileName(chunkX, chunkZ));

        for (int i = 0; i < chunks.Count; i++)
        {
            SaveChunkToFile(chunks[i], regionFile, blockTypeData, blockMetaData, blockHeightData, blockBiomeData, buffer, needRecycle);
        }

        regionFile.Close();
    }

    bool IsChunkGroupKeyEqual(Chunk chunk1, Chunk chunk2)
    {
        return ((chunk1.chunkX >> REGION_SIZE_SHIFT_X) == (chunk2.chunkX >> REGION_SIZE_SHIFT_X)) &&
                ((chunk1.chunkZ >> REGION_SIZE_SHIFT_Z) == (chunk2.chunkZ >> REGION_SIZE_SHIFT_Z));
    }

    /// <summary>
    /// Needs at least one chunk, since chunks[0] seeds the first group. Each later chunk joins the
    /// first group whose first member shares its region, or else starts a new group, so input order
    /// is kept. Example: chunks (0,0), (40,0) and (5,3) give [(0,0),(5,3)] and [(40,0)].
    /// </summary>
    List<List<Chunk>> GroupChunks(List<Chunk> chunks)
    {
        List<List<Chunk>> groupedChunks = new List<List<Chunk>>();
        groupedChunks.Add(new List<Chunk>());
        groupedChunks[0].Add(chunks[0]);

        for (int i = 1; i < chunks.Count; i++)
        {
            bool isGrouped = false;

            for (int j = 0; j < groupedChunks.Count; j++)
            {
                if (IsChunkGroupKeyEqual(chunks[i], groupedChunks[j][0]))
                {
                    groupedChunks[j].Add(chunks[i]);
                    isGrouped = true;
                    break;
                }
            }

            if (!isGrouped)
            {
                groupedChunks.Add(new List<Chunk>());
                groupedChunks[groupedChunks.Count - 1].Add(chunks[i]);
            }
        }

        return groupedChunks;
    }

    public void SaveChunks(List<Chunk> chunks, bool needRecycle = true)
    {
        if (chunks == null || chunks.Count < 1)
        {
            return;
        }

        List<List<Chunk>> groupedChunks = GroupChunks(chunks);

        for (int i = 0; i < groupedChunks.Count; i++)
        {
            SaveGroupedChunks(groupedChunks[i], needRecycle);
        }
    }

    public void SaveChunk(Chunk chunk, bool needRecycle = true)
    {
        // Same work as SaveGroupedChunks for one chunk, with the region file opened and closed
        // just for it.
        byte[] blockTypeData = new byte[Chunk.BLOCKS_COUNT];
        byte[] blockMetaData = new byte[Chunk.BLOCKS_COUNT];
        byte[] blockHeightData = new byte[Chunk.SIZE_X * Chunk.SIZE_Z];
        byte[] blockBiomeData = new byte[Chunk.SIZE_X * Chunk.SIZE_Z];
        byte[] buffer = new byte[BUFFER_SIZE];

        RegionFile regionFile = new RegionFile(GetRegionFileName(chunk.chunkX, chunk.chunkZ));

        SaveChunkToFile(chunk, regionFile, blockTypeData, blockMetaData, blockHeightData, blockBiomeData, buffer, needRecycle);

        regionFile.Close();
    }

    void SaveChunkToFile(Chunk chunk, RegionFile regionFile, byte[] blockTypeData, byte[] blockMetaData,
        byte[] blockHeightData, byte[] blockBiomeData, byte[] buffer, bool needRecycle = true)
    {
        // The dirty flag is cleared before anything is written. Null or wrongly sized arrays are
        // replaced, so callers may pass null.
        chunk.isBlockDirty = false;

        if (blockTypeData == null || blockTypeData.Length != Chunk.BLOCKS_COUNT)
        {
            blockTypeData = new byte[Chunk.BLOCKS_COUNT];
        }
        if (blockMetaData == null || blockMetaData.Length != Chunk.BLOCKS_COUNT)
        {
            blockMetaData = new byte[Chunk.BLOCKS_COUNT];
        }
        if (blockHeightData == null || blockHeightData.Length != Chunk.SIZE_X * Chunk.SIZE_Z)
        {
            blockHeightData = new byte[32768];
        }
        if (blockBiomeData == null || blockBiomeData.Length != Chunk.SIZE_X * Chunk.SIZE_Z)
        {
            blockBiomeData = new byte[32768];
        }
        if (buffer == null || buffer.Length != BUFFER_SIZE)
        {
            buffer = new byte[BUFFER_SIZE];
        }

        // Copies blocks from memory order x*2048 + y*16 + z into file order y*256 + x*16 + z. Each
        // xBase starts one below its x offset because it is incremented at the top of every z
        // pass. The OR equals addition only while x and z stay below 16 and y below 128. Example:
        // x=1, y=2, z=3 gives index0 2083 and index1 531.
        for (int x = 0; x < Chunk.SIZE_X; x++)
        {
            int xBase0 = x << 11;
            xBase0--;
            int xBase1 = x << 4;
            xBase1--;
            for (int z = 0; z < Chunk.SIZE_Z; z++)
            {
                ++xBase0;
                ++xBase1;
                for (int y = 0; y < Chunk.SIZE_Y; y++)
                {
                    int index0 = xBase0 | (y << 4);
                    int index1 = xBase1 | (y << 8);

                    blockTypeData[index1] = chunk.blockIds[index0];
                    blockMetaData[index1] = chunk.blockMetaDatas[index0];
                }
            }
        }
        for (int x = 0; x < Chunk.SIZE_X; x++)
        {
            for (int z = 0; z < Chunk.SIZE_Z; z++)
            {
                // Heights and biomes are stored per column at x * SIZE_Z + z, narrowed to one byte
                // each.
                int index = x * Chunk.SIZE_Z + z;
                blockHeightData[index] = (byte)chunk.GetHeight(x, z);
                blockBiomeData[index] = (byte)chunk.GetBiomeAt(x, z);
            }
        }

        NbtCompound nbtTile = new NbtCompound("chunk");
        nbtTile.Tags.Add(new NbtInt("terrainPopulated", chunk.isTerrainPopulated ? 1 : 0));
        nbtTile.Tags.Add(new NbtInt("lastUpdateTicks", chunk.lastUpdateTicks));
        nbtTile.Tags.Add(new NbtByteArray("blocks", blockTypeData));
        nbtTile.Tags.Add(new NbtByteArray("blockMetas", blockMetaData));
        nbtTile.Tags.Add(new NbtByteArray("blockHeights", blockHeightData));
        nbtTile.Tags.Add(new NbtByteArray("blockBiomes", blockBiomeData));

        NbtList nbtEntityList = new NbtList("entities", new NbtTag[0], NbtTagType.TAG_Compound);
        lock (chunk.entityList) // the streaming thread saves while entities walk between chunks on the main thread
        if (chunk.entityList.Count > 0)
        {
            // Entities whose GetNbtData returns null are left out of the saved list. With
            // needRecycle, every entity is still passed to Recycle, including those.
            for (int i = 0; i < chunk.entityList.Count; i++)
            {
                NbtCompound entityTag = chunk.entityList[i].GetNbtData();
                if (entityTag != null)
                {
                    nbtEntityList.Tags.Add(entityTag);
                }

                if (needRecycle)
                {
                    MonoInstance<EntityFactory>.instance.Recycle(chunk.entityList[i]);
                }
            }
        }
        nbtTile.Tags.Add(nbtEntityList);

        NbtList nbtChestList = new NbtList("chests", new NbtTag[0], NbtTagType.TAG_Compound);
        if (chunk.chestList.Count > 0)
        {
            for (int i = 0; i < chunk.chestList.Count; i++)
            {
                KeyValuePair<Vector3i, ItemPackage> pair = chunk.chestList[i];

                NbtCompound chestTag = new NbtCompound();

                chestTag.Tags.Add(new NbtInt("x", pair.Key.x));
                chestTag.Tags.Add(new NbtInt("y", pair.Key.y));
                chestTag.Tags.Add(new NbtInt("z", pair.Key.z));

                ItemPackage currentPackage = pair.Value;

                NbtList nbtInventory = new NbtList("inventory", new NbtTag[0], NbtTagType.TAG_Compound);
                // Every slot up to currentCapacity is written. A null entry is stored as -1 in all
                // four fields, so the saved slot count equals the capacity at save time.
                for (int j = 0; j < currentPackage.currentCapacity; j++)
                {
                    ItemPackageEntry entry = currentPackage.GetItemPackageEntry(j);
                    NbtCompound entryTag = new NbtCompound("entry");
                    entryTag.Tags.Add(new NbtInt("id", entry == null ? -1 : entry.id));
                    entryTag.Tags.Add(new NbtInt("count", entry == null ? -1 : entry.count));
                    entryTag.Tags.Add(new NbtInt("durability", entry == null ? -1 : entry.durability));
                    entryTag.Tags.Add(new NbtInt("max", entry == null ? -1 : entry.maxDurability));

                    nbtInventory.Tags.Add(entryTag);
                }
                chestTag.Tags.Add(nbtInventory);

                if (needRecycle)
                {
                    MonoInstance<World>.instance.chestPackageController.Unregister(pair.Key, false);
                }

                nbtChestList.Tags.Add(chestTag);
            }
        }

        // The chest list is cleared only after the loop, since clearing it inside would end the
        // iteration early.
        if (needRecycle)
        {
            chunk.chestList.Clear();
        }
        nbtTile.Tags.Add(nbtChestList);

        byte[] cdata = null;

        // The whole tag tree is written to memory and compressed in one call; only the compressed
        // bytes reach the region file.
        using (MemoryStream chunkDataOut = new MemoryStream())
        {
            nbtTile.WriteTag(chunkDataOut);
            chunkDataOut.Seek(0, 0);
            byte[] tempBuffer = chunkDataOut.ToArray();
            cdata = compressor.Compress(tempBuffer);
        }

        // The low five bits choose the slot within the region; negatives wrap, so chunkX -1 lands
        // in slot 31 of region -1.
        int chunkLocalX = chunk.chunkX & 0x1F;
        int chunkLocalZ = chunk.chunkZ & 0x1F;

        regionFile.Write(chunkLocalX, chunkLocalZ, cdata, cdata.Length);
    }

    void LoadGroupedChunks(List<Chunk> chunks)
    {
        // Each chunk loads inside its own try, so a failure is logged and the rest of the group is
        // still read. A failed chunk may be left partly filled.
        int chunkX = chunks[0].chunkX;
        int chunkZ = chunks[0].chunkZ;

        RegionFile regionFile = new RegionFile(GetRegionFileName(chunkX, chunkZ));

        for (int i = 0; i < chunks.Count; i++)
        {
            Chunk chunk = chunks[i];

            try
            {
                LoadChunkFromFile(chunk, regionFile, chunk.chunkX, chunk.chunkZ);
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
        }

        regionFile.Close();
    }

    public void LoadChunks(List<Chunk> chunks)
    {
        if (chunks == null || chunks.Count < 1)
        {
            return;
        }

        List<List<Chunk>> groupedChunks = GroupChunks(chunks);

        for (int i = 0; i < groupedChunks.Count; i++)
        {
            LoadGroupedChunks(groupedChunks[i]);
        }
    }

    /// <summary>
    /// 读取指定位置的进度
    /// </summary>
    /// <returns>是否读取成功</returns>
    public bool LoadChunk(Chunk chunk, int chunkX, int chunkZ)
    {
        // Returns true only when the file opens and LoadChunkFromFile finishes without throwing.
        // Any exception, including the one thrown for a chunk with no stored data, is logged and
        // yields false. The finally block closes the file on both paths.
        bool isLoadSuccess = false;

        RegionFile regionFile = null;

        try
        {
            regionFile = new RegionFile(GetRegionFileName(chunkX, chunkZ));

            LoadChunkFromFile(chunk, regionFile, chunkX, chunkZ);

            isLoadSuccess = true;
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        finally
        {
            if (regionFile != null)
            {
                regionFile.Close();
            }
        }

        return isLoadSuccess;
    }

    void LoadChunkFromFile(Chunk chunk, RegionFile regionFile, int chunkX, int chunkZ)
    {
        int localChunkX = chunkX & 0x1F;
        int localChunkZ = chunkZ & 0x1F;

        // The first byte of the stream must be the compound tag type, and ReadTag reads on from
        // after it. Any other first byte makes the method return without changing the chunk or
        // throwing, and LoadChunk then reports success.
        Stream chunkDataStream = regionFile.GetChunkDataInputStream(localChunkX, localChunkZ);

        if (chunkDataStream == null)
        {
            // An empty slot is turned into an exception so that both callers' catch blocks count
            // it as a failed load.
            throw new System.NullReferenceException();
        }

        NbtCompound dataNbt = new NbtCompound();

        chunkDataStream.Seek(0, 0);
        if (chunkDataStream.ReadByte() == (int)NbtTagType.TAG_Compound)
        {
            dataNbt.ReadTag(chunkDataStream);

            chunk.isTerrainPopulated = (dataNbt.Get<NbtInt>("terrainPopulated").Value == 0) ? false : true;
            chunk.lastUpdateTicks = dataNbt.Get<NbtInt>("lastUpdateTicks").Value;

            NbtByteArray nbtBlockIds = dataNbt.Get<NbtByteArray>("blocks");
            NbtByteArray nbtBlockMetas = dataNbt.Get<NbtByteArray>("blockMetas");
            NbtByteArray nbtBlockHeights = dataNbt.Get<NbtByteArray>("blockHeights");
            NbtByteArray nbtBlockBiomes = dataNbt.Get<NbtByteArray>("blockBiomes");
            NbtList nbtEntityList = dataNbt.Get<NbtList>("entities");

            // Reverses the save loop's mapping from file order into memory order. It also queues
            // the memory index of every block whose type reports NeedUpdate.
            for (int x = 0; x < Chunk.SIZE_X; x++)
            {
                int xBase0 = x << 11;
                xBase0--;
                int xBase1 = x << 4;
                xBase1--;
                for (int z = 0; z < Chunk.SIZE_Z; z++)
                {
                    ++xBase0;
                    ++xBase1;
                    for (int y = 0; y < Chunk.SIZE_Y; y++)
                    {
                        int index0 = xBase0 | (y << 4);
                        int index1 = xBase1 | (y << 8);

                        byte blockId = nbtBlockIds.Value[index1];
                        chunk.blockIds[index0] = blockId;
                        chunk.blockMetaDatas[index0] = nbtBlockMetas.Value[index1];

                        if (Block.blocks[blockId].NeedUpdate())
                        {
                            chunk.updateBlockList.Add(index0);
                        }
                    }
                }
            }

            for (int x = 0; x < Chunk.SIZE_X; x++)
            {
                for (int z = 0; z < Chunk.SIZE_Z; z++)
                {
                    int index = x * Chunk.SIZE_Z + z;
                    chunk.SetHeight(x, z, nbtBlockHeights.Value[index]);

                    // Precipitation heights are not saved, so each column's value is reset to -1.
                    chunk.precipitationHeightMap[x * Chunk.SIZE_Z + z] = -1;

                    chunk.biomeList[index] = nbtBlockBiomes.Value[index];
                }
            }

            // The entity list is emptied only when saved entities exist. Each saved compound goes
            // to CreateEntityFromNbtCompound; nothing here adds the result to entityList.
            if (nbtEntityList.Tags.Count > 0)
            {
                chunk.entityList.Clear();
            }
            for (int i = 0; i < nbtEntityList.Tags.Count; i++)
            {
                NbtCompound entityTag = nbtEntityList.Get<NbtCompound>(i);

                MonoInstance<EntityFactory>.instance.CreateEntityFromNbtCompound(entityTag);
            }

            NbtList nbtChestList = dataNbt.Get<NbtList>("chests");
            for (int i = 0; i < nbtChestList.Tags.Count; i++)
            {
                NbtCompound chestTag = nbtChestList.Get<NbtCompound>(i);

                Vector3i pos = new Vector3i(chestTag.Get<NbtInt>("x").Value, chestTag.Get<NbtInt>("y").Value, chestTag.Get<NbtInt>("z").Value);
                // A null from Register skips that chest's saved inventory. Slots are read up to
                // the package's current capacity, and slots saved as -1 come back as entries
                // holding -1, not as null.
                ItemPackage chestPackage = MonoInstance<World>.instance.chestPackageController.Register(pos);

                if (chestPackage == null)
                {
                    continue;
                }

                NbtList nbtEntryList = chestTag.Get<NbtList>("inventory");
                for (int j = 0; j < chestPackage.currentCapacity; j++)
                {
                    ItemPackageEntry entry = new ItemPackageEntry(-1, -1);

                    NbtCompound entryTag = nbtEntryList.Get<NbtCompound>(j);
                    entry.id = entryTag.Get<NbtInt>("id").Value;
                    entry.count = entryTag.Get<NbtInt>("count").Value;
                    entry.durability = entryTag.Get<NbtInt>("durability").Value;
                    entry.maxDurability = entryTag.Get<NbtInt>("max").Value;

                    chestPackage.SetItemEntry(j, entry, false);
                }
            }
        }
    }

    public bool IsChunkSaved(int chunkX, int chunkZ)
    {
        string filePath = GetRegionFileName(chunkX, chunkZ);
        // The file existence check is skipped only for tutorial worlds on Android; there the
        // region file is opened directly.
        if (!GlobalData.isTutorial || Application.platform != RuntimePlatform.Android)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
        }


        RegionFile regionFile = new RegionFile(filePath);

        int localChunkX = chunkX & 0x1F;
        int localChunkZ = chunkZ & 0x1F;

        bool isSaved = regionFile.IsChunkSaved(localChunkX, localChunkZ);

        regionFile.Close();

        return isSaved;
    }
}
