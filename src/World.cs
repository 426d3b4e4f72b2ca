/*
 * Runs the voxel world scene: it loads data and saves, builds the starting rectangle of chunks
 * around the player, and keeps that rectangle following the player. Awake reads the data tables
 * and creates the map and item systems. Start runs Init, which loads the save, sets the spawn
 * point and scene offset, creates one chunk GameObject per grid cell and starts the GenerateWorld
 * coroutine. While the player walks, Update measures how far the player is from the rectangle
 * centre. A background thread then recycles the chunks that fell out of the rectangle, generates
 * terrain, light and mesh data for them, and queues them on map.chunksNeedToMesh. Update and the
 * loading coroutines drain that queue into Unity meshes, and both sides lock the map object while
 * the rectangle bounds move. Teleporting, respawning and entering a boss dungeon join any running
 * thread first, then rebuild the chunks with coroutines that report loading progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// 世界的核心类：
/// -管理世界初始化和加载。
/// -管理玩家出生点。
/// -管理实体生成。
/// </summary>
public class World : MonoInstance<World>
{
    /// <summary>
    /// Grid size, in blocks, of the scene-origin offset: centerAxis is always snapped to a multiple
    /// of 512 so that scene coordinates stay small; for example a spawn x of 1300 gives 1300 / 512
    /// * 512 = 1024.
    /// </summary>
    public const int AXIS_INTERNAL = 512;
    /// <summary>
    /// Brightness for each of the 16 light levels, indexed 0..15; Awake overwrites every entry with
    /// a curve, so these starting values are used only until then.
    /// </summary>
    public static float[] lightValue = new float[] { 0.25f, 0.3f, 0.35f, 0.4f, 0.45f, 0.5f, 0.55f, 0.6f, 0.65f, 0.7f, 0.75f, 0.8f, 0.85f, 0.9f, 0.95f, 1.0f };

    /// <summary>
    /// Carries one rebuild request into the chunk-rectangle rebuild: how many chunks the rectangle
    /// moves on each axis, and whether the kept chunks must be relit and remeshed as well.
    /// </summary>
    public struct DeltaData
    {
        public int deltaX;
        public int deltaZ;
        public bool needUpdateLight;

        public DeltaData(int x, int z, bool needUpdateLight)
        {
            this.deltaX = x;
            this.deltaZ = z;
            this.needUpdateLight = needUpdateLight;
        }
    }

    /// <summary>
    /// Template cloned once per grid cell by CreateChunkPrefabs; the clones are reused when chunks
    /// are recycled and are never destroyed.
    /// </summary>
    public Transform chunkPrefab;
    public Transform chunksParent;//管理生成的区块的GameObject

    public List<Entity> entities;//世界中的实体列表
    public EntityPlayer player;
    public EntityBoss boss;

    /// <summary>
    /// Spawn point used for normal worlds and for respawning after death; it is a world position,
    /// before centerAxis is subtracted.
    /// </summary>
    public Vector3 worldPlayerSpawnPosition;//世界中的默认出生点
    public Vector3 worldTutorialPlayerSpawnPosition;

    /// <summary>
    /// Spawn point actually used when this session starts; Init picks it from the tutorial or
    /// normal world spawn.
    /// </summary>
    public Vector3 playerSpawnPosition;//玩家的默认出生点
    /// <summary>
    /// Chunk coordinates of the player in world chunk units (blocks shifted right by 4, so 16
    /// blocks per chunk), recomputed each frame by UpdateChunkRectByPlayer.
    /// </summary>
    public int playerInChunkX = 0;
    public int playerInChunkZ = 0;

    /// <summary>
    /// Side length of the map, in chunks; Awake sets it to 6 in the tutorial and to (mapSizeLevel +
    /// 2) * 4 otherwise.
    /// </summary>
    public int mapSize = 16;
    public Map map;
    public ITerrainGenerator terrainGenerator;
    public LightProcessor lightProcessor;
    public IMeshGenerator meshGenerator;
    /// <summary>
    /// A separate mesh generator used only by the background thread, so it never shares generator
    /// state with meshGenerator on the main thread.
    /// </summary>
    IMeshGenerator asyncMeshGenerator;
    public BaseCampGenerator baseCampGenerator;
    /// <summary>
    /// Static flag; nothing in this class reads it, and the background rebuild starts whatever its
    /// value is.
    /// </summary>
    public static bool isUseMultiThread = false;//是否开启多线程
    public bool isBaseCampGenerated = false;
    public Shop shop;
    public BlockRemover blockRemover;
    public BlockAdder blockAdder;
    public ItemPackage itemPackage;
    public ChestPackageController chestPackageController;
    public ItemConverter itemConverter;
    public ItemConverterController itemConverterCtrl;
    public PortalController portalController;
    /// <summary>
    /// Id of the item in the selected slot, or -1 when the slot is empty or nothing is selected;
    /// AddBlockAt does nothing while it is negative.
    /// </summary>
    public int currentHoldItemId = -1;
    public HandHolder handHolder;

    /// <summary>
    /// Game clock in ticks; Init starts it at 300 before the save may overwrite it, and Update adds
    /// one each time timeTicker fires, outside the tutorial and boss stage.
    /// </summary>
    public int timeTicks;
    public TamedEntityManager tamedEntityManager;
    public ItemMeshGenerator itemMeshGenerator;

    /// <summary>
    /// Background rebuild thread; callers must Join it before they touch the chunk grid, as
    /// SkipNight, CreateTerrainAfterTransport and EnterBossStage do.
    /// </summary>
    System.Threading.Thread thread;
    public System.Random worldRandom;

    public bool isTutorial;

    public bool isInBossStage = false;
    public Vector3 playerSpawnPositionInBossStage;
    public Vector3 bossSpawnPosition;
    public int bossStageSeed;
    public DungeonInfo bossDungeonInfo;
    public int dungeonIndex;

    /// <summary>
    /// Set by SkipNight so that the next rebuild also relights and remeshes the reused chunks; it
    /// is cleared once a rebuild that carries the request has been started.
    /// </summary>
    public bool NeedUpdateSkyLight
    {
        get;
        set;
    }

    /// <summary>
    /// False while a loading coroutine runs; Update then only shows progress, so no movement
    /// rebuild or meshing competes with the loader.
    /// </summary>
    public bool isLoaded = false;
    /// <summary>
    /// Progress from 0 to 1, written by the loading coroutines and pushed to the UI by Update while
    /// isLoaded is false.
    /// </summary>
    private float loadedProgress = 0;

    /// <summary>
    /// Raised when entering a boss stage and cleared by TransportPlayer.
    /// </summary>
    public bool needRespawn = false;

    /// <summary>
    /// Gates the once-per-tick work in Update: the clock, map.UpdateTick and tamed entities.
    /// </summary>
    private Regulator timeTicker = new Regulator(1f);

    /// <summary>
    /// World-to-scene offset: scene position = world position - centerAxis, applied on x and z
    /// only; chunk GameObjects and the player are placed with it.
    /// </summary>
    public Vector3i centerAxis = new Vector3i();
    /// <summary>
    /// Copy of centerAxis taken each time a loading coroutine finishes or Init sets the axis.
    /// </summary>
    public Vector3i oldCenterAxis = new Vector3i();
    /// <summary>
    /// Offset computed once at start from the spawn point; InitPlayerPos subtracts it to turn the
    /// spawn into scene coordinates.
    /// </summary>
    Vector3i diffAxis = new Vector3i();

    //区块矩形网格交叉位置数组，用来记录重用了哪些网格
    bool[,] oldGridIntersectionFlags;
    /// <summary>
    /// Both flag grids are indexed by local grid cell [x, z] and sized to the chunk rectangle; they
    /// are shared by the coroutine and the background rebuild, which never run at the same time.
    /// </summary>
    bool[,] newGridIntersectionFlags;

    /// <summary>
    /// Becomes true on the first movement rebuild and stays true; from then on Update paces its
    /// per-frame meshing with timeFlag and genTimeFlag.
    /// </summary>
    public bool isDynamicBuild = false;
    /// <summary>
    /// Makes Update convert a chunk only on every other frame; in dynamic-build mode it is reset at
    /// the start of each frame, so meshing can happen every frame.
    /// </summary>
    bool isLastFrameToMesh = false;
    /// <summary>
    /// Seconds accumulated since the last reset; after one second both timeFlag and genTimeFlag go
    /// back to zero.
    /// </summary>
    float timeFlag = 0;
    float genTimeFlag = 0;


    /// <summary>
    /// Order matters here: the data tables must load before Block, Item and the map are built, and
    /// the grid flag arrays need the map's rectangle size, so they come last.
    /// </summary>
    void Awake()
    {
        //生成随机数种子
        GlobalData.seed = new System.Random(System.DateTime.Now.Millisecond).Next();
        #region  初始化
        // Each reader returns false on failure and the application quits; Application.Quit doesn't
        // return at once, so the rest of Awake still runs in that frame.
        if (!AchievementFileReader.SetAchievementAttribute())
        {
            Application.Quit();
        }
        if (!MoneyFileReader.SetConsumableMoney())
        {
            Application.Quit();
        }
        if (!ItemFileReader.SetItemDrawing())
        {
            Application.Quit();
        }
        if (!GlobalStringManager.Initialize())
        {
            Application.Quit();
        }   
        #endregion

        // Runs the MonoInstance setup only after the data tables have loaded.
        base.Awake();

        //计算光的亮度，暗度受天黑的时间而改变
        for (int i = 0; i < 16; i++)
        {
            // td runs from 1/16 to 1, and squaring it keeps low light levels dark: level 0 gives
            // 0.15 + 0.0039 * 0.85 ≈ 0.153, level 7 gives 0.15 + 0.25 * 0.85 = 0.3625, and level
            // 15 gives exactly 1.0.
            float td = (i + 1) / 16f;
            World.lightValue[i] = 0.15f + td * td * (1.0f - 0.15f);
        }

        //关卡初始化方式
        isTutorial = GlobalData.isTutorial;
        isInBossStage = false;

        Block.InitializeAllBlocks();

        //关卡地图标识
        if (isTutorial)
        {
            // A fixed small map for the tutorial; the normal formula gives 8 at level 0 and 16 at
            // level 2.
            mapSize = 6;
        }
        else
        {
            mapSize = (GlobalData.mapSizeLevel + 2) * 4;//地图的区块格数
        }

        Block.InitBlockPropertys();
        // The map is square, mapSize by mapSize chunks; its chunk rectangle widths size the grids
        // used below.
        map = new Map(mapSize, mapSize);

        Item.Init();
        itemPackage = new ItemPackage();
        itemConverter = new ItemConverter(itemPackage);
        itemConverterCtrl = new ItemConverterController();

        chestPackageController = new ChestPackageController();

        CompundTable.Init();

        shop = new Shop();

        if (isTutorial)
        {
            // The tutorial uses its own tamed-entity manager subclass; both are initialised the
            // same way just below.
            tamedEntityManager = new TamedEntityManagerInTutorial();
        }
        else
        {
            tamedEntityManager = new TamedEntityManager();
        }

        tamedEntityManager.Initialize();

        // Unity reads one cull distance per layer, 32 in all; layers left at zero use the camera's
        // far plane, so only these three layers are culled sooner.
        float[] distances = new float[32];
        distances[LayerMask.NameToLayer("Particle_TorchFire")] = 30f;
        distances[LayerMask.NameToLayer("Living")] = 45f;
        distances[LayerMask.NameToLayer("Cutout")] = 40f;
        Camera.main.layerCullDistances = distances;

        itemMeshGenerator = new ItemMeshGenerator();

        /* initialize save tools*/
        //开始初始化新游戏或读取游戏存档数据
        SaveHelper.Init();
        // 创建游戏地图存档的文件夹
        SaveHelper.CreateWorldFolder(GlobalData.worldID);
        GlobalDataFile.Init();

        // 区块网格位置信息初始化
        oldGridIntersectionFlags = new bool[map.chunkRectWidthX, map.chunkRectWidthZ];
        // One flag per rectangle cell, on the old and on the new rectangle, used when a rebuild
        // decides which chunks to keep.
        newGridIntersectionFlags = new bool[map.chunkRectWidthX, map.chunkRectWidthZ];

        // loadedProgress最大值为1，这里设为0.2，这样进度条就显示已完成20%了
        loadedProgress = 0.2f;
    }


    /// <summary>
    /// Turns a world spawn position into scene space and records the player's chunk;
    /// ResetCenterAxisOnStart must run first because diffAxis comes from it.
    /// </summary>
    private void InitPlayerPos(Vector3 position)
    {
        // centerAxis already includes diffAxis, so this adds whatever centerAxis held before the
        // reset; with a zero starting axis, x = 1300 and diffAxis = 1024 give (1300 + 1024 - 1024)
        // >> 4 = chunk 81.
        playerInChunkX = (MathHelper.FastFloor(position.x) + centerAxis.x - diffAxis.x) >> 4;
        playerInChunkZ = (MathHelper.FastFloor(position.z) + centerAxis.z - diffAxis.z) >> 4;

        // The player is placed at position - diffAxis, so a world x of 1300 appears at scene x
        // 276; lastPosition and the bounding box are reset so the move isn't treated as movement.
        player.transform.position = new Vector3(position.x - diffAxis.x, position.y, position.z - diffAxis.z); 
        player.lastPosition = player.transform.position;
        player.ResetAABB();

        // A loaded save can leave the player marked as riding; isRiding is cleared first so that
        // Mount runs its full attach path, and the mount is then registered as the summoned
        // entity.
        if (player.isRiding && player.ridingEntity != null)
        {
            player.isRiding = false;
            player.Mount(player.ridingEntity);
            tamedEntityManager.SetSummonedEntity(player.ridingEntity);

            if (player.ridingEntity.saddle != null)
            {
                player.ridingEntity.saddle.enabled = true;
            }
        }
    }

    /// <summary>
    /// Maps a hotbar slot to the held item: negative indexes and empty slots become -1, and the
    /// hand holder is updated in both cases, with a null entry when nothing is held.
    /// </summary>
    public void OnSetItemSelect(int selectIndex)
    {
        ItemPackageEntry entry = null ;

        if (selectIndex < 0)
        {
            currentHoldItemId = -1;
        }
        else
        {
             entry = itemPackage.GetItemPackageEntry(selectIndex);
             if (entry == null)
            {
                currentHoldItemId = -1;
            }
            else
            {
                currentHoldItemId = entry.id;
            }
        }

        if (currentHoldItemId == -1)
        {
            handHolder.SetHoldItem(entry);
        }
        else 
        {
            handHolder.SetHoldItem(entry);

            // Only ids below 256 are blocks; the id goes through byte before the BlockType cast,
            // so 3 selects block type 3, while item ids of 256 or more leave the block adder
            // unchanged.
            if (currentHoldItemId < 256)
            {
                blockAdder.ChangeCurrentBlockType((BlockType)((byte)currentHoldItemId));
            }
        }
    }

    public void CancelDropItem()
    {
        handHolder.CancelDropItem();
    }

    /// <summary>
    /// Init needs the player and the scene singletons, which Awake may not have set up yet, so it
    /// runs in Start.
    /// </summary>
    void Start()
    {
        Init();
        player.skillManager.RefreshExperience();
    }

    /// <summary>
    /// The steps are ordered: the save is read before the seed is used and before the generators
    /// are built; the spawn axis is set before the player's chunk is computed; the grid is filled
    /// before the chunk prefabs read it; and world generation starts last.
    /// </summary>
    void Init()
    {
        MonoInstance<TimeManager>.instance.UpdateTime();

        portalController = new PortalController(this, map);

        //初始化游戏数据文件
        if (!DataReader.ReadInitialData())
        {
            Debug.LogError("Error Occurs when read game data");
            Application.Quit();
        }
        MonoInstance<GameSceneController>.instance.SetRenderLevel(GlobalData.mapSizeLevel);

        timeTicks = 300;//初始是日出时间

        //读取游戏存档数据
        SaveHelper.LoadWorldData(this);

        // Seeds LCG from GlobalData.seed after LoadWorldData, which runs just above and may have
        // replaced the seed from the save.
        LCG.SetSeed(GlobalData.seed);

        MonoInstance<DayNightCycleController>.instance.Initialize(timeTicks);
        NeedUpdateSkyLight = false;

        MonoInstance<GameSceneController>.instance.uiPortal.Initialize(portalController);

        MonoInstance<ParticleController>.instance.ResetRecycleDistance(map.chunkRectWidthX);

        //初始化赞助，一些管理类
        blockRemover = new BlockRemover(this, map);
        blockAdder = new BlockAdder(this, map);

        tamedEntityManager.uiMount = MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount;

        // Each processor gets its own BatchProcessor; the terrain and base camp generators take
        // the same seed, so a world regenerates the same way.
        terrainGenerator = new TerrainGenerator(map, new BatchProcessor<Chunk>(), new MyTerrainGenMethod(GlobalData.seed));
        baseCampGenerator = new BaseCampGenerator(map, GlobalData.seed);
        lightProcessor = new LightProcessor(new BatchProcessor<Chunk>(), map);
        meshGenerator = new MeshGenerator(new BatchProcessor<Chunk>(), map);

        // A second mesh generator for the background thread; meshGenerator stays reserved for the
        // loading coroutines on the main thread.
        asyncMeshGenerator = new MeshGenerator(new BatchProcessor<Chunk>(), map);

        thread = null;

        // 加载玩家数据，注意它与游戏世界的出生点之间的区别
        if (isTutorial)
        {
            // The tutorial starts at its own spawn point; the save loaded next may move the player
            // from there.
            playerSpawnPosition = worldTutorialPlayerSpawnPosition;
        }
        else
        {
            playerSpawnPosition = worldPlayerSpawnPosition;
        }
        // 初始化默认值
        SaveHelper.LoadPlayerData(player, itemPackage);

        // 加载玩家存档中的值或者是默认值
        ResetCenterAxisOnStart(playerSpawnPosition);
        // Syncs oldCenterAxis with the newly snapped axis before any chunk is placed.
        oldCenterAxis = centerAxis;

        // Must run before InitializeGridChunks so that the grid is centred on the player's chunk.
        InitPlayerPos(playerSpawnPosition);//计算玩家初始的区块位置
        //初始化网格，设置初始生成的区块网格中玩家区块位置
        map.InitializeGridChunks(playerInChunkX, playerInChunkZ);//根据玩家区块位置初始化Grid中chunk的世界坐标

        // Creates the GameObjects only after the grid holds chunk coordinates, because each one is
        // positioned from its chunk's coordinates.
        CreateChunkPrefabs();//初始化所有区块的Prefab

        needRespawn = false;
        tamedEntityManager.ResetUnlock();
        player.hungerController.Init();
        // Applies the slot the UI already has selected, so the hand and block adder match the
        // loaded inventory.
        OnSetItemSelect(MonoInstance<GameSceneController>.instance.uiPlaying.currentSelect);

        player.handHolder.ResetStates();

        SaveHelper.LoadTileEntities(itemConverterCtrl, portalController);

        // Gameplay randomness mixes the world seed with the current millisecond, so it differs
        // between sessions of the same world.
        worldRandom = new System.Random(GlobalData.seed ^ System.DateTime.Now.Millisecond);

        MonoInstance<AnimalCreator>.instance.IncreaseMaxCountByMapSize(GlobalData.mapSizeLevel);

        // begin generate world
        StartCoroutine(GenerateWorld());

        if (isTutorial)
        {
            MonoInstance<DayNightCycleController>.instance.moon.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Gathers every chunk of the current rectangle, in row order, and hands them to ChunkProvider
    /// to save in one call; needRecycle is passed through unchanged.
    /// </summary>
    void SaveCurrentChunks(bool needRecycle)
    {
        List<Chunk> chunks = new List<Chunk>();
        for (int x = 0; x < map.chunkRectWidthX; x++)
        {
            for (int z = 0; z < map.chunkRectWidthZ; z++)
            {
                chunks.Add(map.GetRectLocalChunk(x, z));
            }
        }

        MonoInstance<ChunkProvider>.instance.SaveChunks(chunks, needRecycle);
    }

    /// <summary>
    /// Saves world, chunks, tile entities, player and global scores, each step timed with
    /// MyProfiler; the tutorial and boss stages are never saved.
    /// </summary>
    public void SaveWorldData(bool needRecycle)
    {
        if (isTutorial || isInBossStage)
        {
            return;
        }

        // 最终游戏数据
        MyProfiler.Start();
        SaveHelper.SaveWorldData(this);// 保存世界数据
        MyProfiler.EndAndLog("Save world data: ");

        MyProfiler.Start();
        SaveCurrentChunks(needRecycle);
        MyProfiler.EndAndLog("Save chunks: ");
        MyProfiler.Start();
        SaveHelper.SaveTileEntities(itemConverterCtrl, portalController);
        SaveHelper.SavePlayerData(player, itemPackage);
        GlobalDataFile.SaveData();//保存所有游戏成绩，游戏成就
        MyProfiler.EndAndLog("Save other data: ");
    }

    /// <summary>
    /// Runs only after loading finishes; each frame it moves the chunk rectangle, converts at most
    /// one queued chunk to a Unity mesh, spawns or updates creatures, and advances the clock when
    /// the ticker fires.
    /// </summary>
    void Update()
    {
        // 等待分帧渲染加载区块信息完成，这样所有区块才可以存在，这样才可以Update
        if (!isLoaded)
        {
            MonoInstance<GameSceneController>.instance.SetLoadedProgress(loadedProgress);
            return;
        }

        MonoInstance<TimeManager>.instance.UpdateTime();

        // The tutorial and boss stage have fixed terrain, so only the open world follows the
        // player and meshes chunks each frame.
        if (!isTutorial && !isInBossStage)
        {
            //拆分所有区块，用于更新已经生成的所有区块。
            UpdateChunkRectByPlayer(player.pos);

            bool canCreateMesh = true;
            // In dynamic-build mode, meshing is blocked while genTimeFlag is above 0.2, and both
            // timers reset once more than a second has built up.
            if (isDynamicBuild)
            {
                isLastFrameToMesh = false;
                timeFlag += Time.deltaTime;
                if (genTimeFlag > 0.2f)
                {
                    canCreateMesh = false;
                }

                if (timeFlag > 1f)
                {
                    timeFlag = 0;
                    genTimeFlag = 0;
                }
            }
            // Converts at most one chunk per frame, which spreads the Unity mesh uploads over many
            // frames.
            if (canCreateMesh && !isLastFrameToMesh && map.chunksNeedToMesh.Count > 0)
            {
                isLastFrameToMesh = true;
                Chunk genChunk = null;

                Monitor.Enter(map); // the background thread queues meshes meanwhile
                while (map.chunksNeedToMesh.Count > 0)
                {
                    // Drops entries until one is found that is non-null, not yet converted and not
                    // waiting for new mesh data; the entries passed over are removed from the
                    // queue.
                    genChunk = map.chunksNeedToMesh.Dequeue();
                    if (genChunk != null && !genChunk.chunkGameObject.hasConvertToUnityMesh && !genChunk.needGenMesh)
                    {
                        break;
                    }
                }
                Monitor.Exit(map);

                // If the queue ran out first, genChunk holds the last entry taken, and this check
                // looks only at null and conversion, not at needGenMesh.
                if (genChunk != null && !genChunk.chunkGameObject.hasConvertToUnityMesh)
                {
                    // Scene position = world block position (chunk << 4) - centerAxis; for example
                    // chunk 81 with centerAxis.x 1024 lands at 1296 - 1024 = 272.
                    genChunk.chunkGameObject.newPos = new Vector3((genChunk.chunkX << 4) - centerAxis.x, 0, (genChunk.chunkZ << 4) - centerAxis.z);

                    genChunk.chunkGameObject.CreateFromChunk(genChunk);
                    genChunk.chunkGameObject.transform.position = genChunk.chunkGameObject.newPos;
                    MonoInstance<AnimalCreator>.instance.SpawnRandomAnimalsOnChunkLoaded(genChunk);
                }
            }
            else
            {
                isLastFrameToMesh = false;
            }
        }

        // 处理动态更新部分
        if (MonoInstance<DayNightCycleController>.instance.IsAtNight())
        {
            // At night monsters spawn in the open world; in the boss stage they spawn only while a
            // live boss exists.
            if (!isInBossStage || (boss != null && !boss.IsDead))
            {
                map.SpawnMonster(this);
            }
        }
        else if (!isInBossStage && !isTutorial)
        {
            map.RandomUpdateTick(this);//寻找或者生成monster并更新
        }

        // The ticker's IsReady takes the frame time; the clock, block ticks and tamed entities
        // advance only when it fires, not every frame.
        if (timeTicker.IsReady(Time.deltaTime))
        {
            // 计时增加
            if (!isInBossStage && !isTutorial)
            {
                timeTicks++;
                MonoInstance<DayNightCycleController>.instance.SetTime(timeTicks);
            }


            // Block ticks are skipped in the boss stage; in the tutorial they run only while the
            // tutorial manager allows it.
            if (!isInBossStage)
            {
                if (!isTutorial || MonoInstance<TutorialManager>.instance.EnableUpdate)
                {
                    map.UpdateTick(this);
                }
            }
            // Tamed entities tick in every mode, the boss stage included.
            tamedEntityManager.UpdateTick();//Tame机制
        }

    }

    /// <summary>
    /// Runs after every Update, so mesh generation sees the block changes made during the frame.
    /// </summary>
    void LateUpdate()
    {
        map.GenMesh(this);
    }

    /// <summary>
    /// 更新新生成的所有区块矩阵和玩家区块的位置
    /// </summary>
    /// <param name="playerPos"></param>
    void UpdateChunkRectByPlayer(Vector3 playerPos)
    {
        // Reads the rectangle centre chunk as min + width / 2; for example min 10 and width 16
        // give 18.
        Monitor.Enter(map); // the rect as the background thread leaves it, not halfway moved
        int playerShiftToCenterX = map.chunkRectMinX + (map.chunkRectWidthX >> 1);
        int playerShiftToCenterZ = map.chunkRectMinZ + (map.chunkRectWidthZ >> 1);
        Monitor.Exit(map);

        // Adding centerAxis turns the scene position back into world blocks, and >> 4 floors to
        // chunks even for negatives: x = -1 gives chunk -1.
        playerInChunkX = ((MathHelper.FastFloor(playerPos.x) + centerAxis.x) >> 4);//区块在Chunk矩阵中x下标
        playerInChunkZ = ((MathHelper.FastFloor(playerPos.z) + centerAxis.z) >> 4);

        // If the player is in chunk 20 and the centre is 18, the rectangle must move 2 chunks in
        // +x; zero deltas with no light request make the rebuild return at once.
        int deltaX = playerInChunkX - playerShiftToCenterX;// 小人左右移动的距离
        int deltaZ = playerInChunkZ - playerShiftToCenterZ;// 小人上下移动的距离

        TestAsnycDynamicCreateTearrain(new DeltaData(deltaX, deltaZ, NeedUpdateSkyLight));
    }

    /// <summary>
    /// 为区块矩阵中的所有区块创建Prefab
    /// </summary>
    void CreateChunkPrefabs()
    {
        // Creates one GameObject per rectangle cell, parented under chunksParent and named after
        // its chunk; each ChunkGameObject is linked back to its Chunk so that rebuilds can reuse
        // it.
        for (int x = 0; x < map.chunkRectWidthX; x++)
        {
            for (int z = 0; z < map.chunkRectWidthZ; z++)
            {
                Chunk chunk = map.GetRectLocalChunk(x, z);
                // Uses the map's blocks-per-chunk count, whereas other methods in this class shift
                // by 4 (16 blocks) to place chunks.
                Vector3 chunkPosition = new Vector3(chunk.chunkX * map.chunkBlockCountX - centerAxis.x, 0, chunk.chunkZ * map.chunkBlockCountZ - centerAxis.z);
                Transform chunkTransform = Instantiate(chunkPrefab, chunkPosition, Quaternion.identity) as Transform;
                chunkTransform.parent = chunksParent;
                chunkTransform.name = chunk.ToString();
                ChunkGameObject chunkGameObject = chunkTransform.GetComponent<ChunkGameObject>();
                chunk.chunkGameObject = chunkGameObject;
                chunk.chunkGameObject.newPos = chunkPosition;
                chunkGameObject.Init();
            }
        }
    }

    /// <summary>
    /// 生成新的区块矩阵
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    IEnumerator AsyncGenereteTerrain(object o)
    {
        // Main-thread version of the rectangle rebuild used after teleporting;
        // CreateTerrainAfterTransport joins the background thread before it starts, and Update
        // stays on its loading branch while isLoaded is false, so no other rebuild touches the
        // grid until this one ends.
        DeltaData deltaData = (DeltaData)o;
        // The new rectangle is the old one moved by the delta; for example width 16, old min 0 and
        // deltaX 2 give a new x range of 2..17.
        int newChunkRectMinX = map.chunkRectMinX + deltaData.deltaX;
        int newChunkRectMinZ = map.chunkRectMinZ + deltaData.deltaZ;

        // Clears both grids, since they hold the flags of the previous rebuild.
        for (var i = 0; i < map.chunkRectWidthX; i++)
        {
            for (var j = 0; j < map.chunkRectWidthZ; j++)
            {
                oldGridIntersectionFlags[i, j] = false;
                newGridIntersectionFlags[i, j] = false;
            }
        }


        // Works out the range of world chunks in both rectangles: moving right by 2 from min 0
        // gives 2..15, moving left by 2 gives 0..13; if a delta is at least the width, the range
        // is empty and every chunk is recycled.
        int xStart = newChunkRectMinX;
        int xEnd = map.chunkRectMaxX;

        // When the rectangle moves left, the overlap starts at the old minimum and ends at the new
        // maximum.
        if (newChunkRectMinX < map.chunkRectMinX)//左移
        {
            xStart = map.chunkRectMinX;
            xEnd = newChunkRectMinX + map.chunkRectWidthX;
        }

        int zStart = newChunkRectMinZ;
        int zEnd = map.chunkRectMaxZ;

        if (newChunkRectMinZ < map.chunkRectMinZ)//下移
        {
            zStart = map.chunkRectMinZ;
            zEnd = newChunkRectMinZ + map.chunkRectWidthZ;
        }

        //标记复用区块              老矩阵位置                         根据偏移重新计算网格位置
        for (var x = xStart; x < xEnd; x++)//标记复用区块，即矩形的网格交叉部分区块，需要继续用到
        {
            // Each overlapping world chunk is flagged twice: at its old local index (for example
            // 2..15) and at its new local index (for example 0..13).
            for (var z = zStart; z < zEnd; z++)
            {
                oldGridIntersectionFlags[x - map.chunkRectMinX, z - map.chunkRectMinZ] = true;//标记老矩阵中这些区块被重用了
                newGridIntersectionFlags[x - newChunkRectMinX, z - newChunkRectMinZ] = true;//标记新矩阵中这些矩形网格重用了
            }
        }

        // Unflagged old chunks become a pool of spare Chunk objects; the pool size always equals
        // the number of unflagged new cells, so the later Dequeue calls never run out.
        Queue<Chunk> chunksNeedRemove = new Queue<Chunk>();
        List<Chunk> chunksDontRemove = new List<Chunk>();
        //找到老矩阵中不需要重用的区块，这个矩阵内所有的随时可以重用
        for (var x = 0; x < map.chunkRectWidthX; x++)
        {
            for (var z = 0; z < map.chunkRectWidthZ; z++)
            {
            	  //这个区块位于矩形网格的交叉区域，那么可以重用
                if (!oldGridIntersectionFlags[x, z])//没有标记为复用
                {
                    chunksNeedRemove.Enqueue(map.GetRectLocalChunk(x, z));//这个就是可以用来新建的，前提是如果那个区块需要保存的话要保存一下
                }
                else
                {
                    chunksDontRemove.Add(map.GetRectLocalChunk(x, z));// 这个区块位于上次生成区块的矩阵中！并且是要左右或者是上下偏移区块的位置上
                }//所以不需要新建它，因为它已经存在了，如果移动路线连续，矩阵复用的会越来越多
            }
        }

        // Moves each kept chunk to its new local cell before any recycled chunk is placed, so none
        // of them is overwritten: old local 15 with deltaX 2 moves to 13.
        for (var i = 0; i < chunksDontRemove.Count; i++)
        {                                               // 重新设置复用区块在矩形中的位置（矩形未发生大的偏移，由于这个矩阵是用来生成很多次，每一个可复用的就退到矩阵中一个位置）
            Chunk canUseReSetPosChunk = chunksDontRemove[i];                                                         
            map.SetRectLocalChunk(canUseReSetPosChunk, canUseReSetPosChunk.chunkX - newChunkRectMinX, canUseReSetPosChunk.chunkZ - newChunkRectMinZ);
        }

        // The progress value is reported before yielding, so the bar updates during the pause.
        loadedProgress = 0.2f;
        yield return new WaitForEndOfFrame();//区块矩阵重用还有一半所以剩余一半将由下面重新设置

        // Moves the rectangle bounds only after the kept chunks sit at their new cells; the block
        // bounds are the chunk bounds times 16.
        map.chunkRectMinX = newChunkRectMinX;//更新矩形中区块配置信息
        map.chunkRectMinZ = newChunkRectMinZ;
        map.chunkRectMaxX = map.chunkRectMinX + map.chunkRectWidthX;
        map.chunkRectMaxZ = map.chunkRectMinZ + map.chunkRectWidthZ;

        map.chunkRectMinBlockX = map.chunkRectMinX << 4;
        map.chunkRectMaxBlockX = map.chunkRectMaxX << 4;

        map.chunkRectMinBlockZ = map.chunkRectMinZ << 4;
        map.chunkRectMaxBlockZ = map.chunkRectMaxZ << 4;

        // newChunks get full generation, needGenMeshChunks are kept chunks to relight and remesh,
        // and needSpreadLightChunks are kept chunks that only receive boundary sky light.
        List<Chunk> newChunks = new List<Chunk>();
        List<Chunk> needGenMeshChunks = new List<Chunk>();
        List<Chunk> needSpreadLightChunks = new List<Chunk>();

        // 生成复用区块剩余的一半区块设置新的网格位置，也进行拆分排序
        for (var z = map.chunkRectWidthZ - 1; z >= 0; z--)
        {
            // The fill order is z from high to low and x from low to high, which sets the order in
            // which pooled chunks are handed out and the order of newChunks.
            for (var x = 0; x < map.chunkRectWidthX; x++)
            {
                // Unflagged new cells take a chunk from the pool; flagged cells already hold a
                // kept chunk.
                if (!newGridIntersectionFlags[x, z])//没在新矩阵矩形网格交叉部分中进行重设
                {                                   // ！！ 不在交叉网格中就可以通过删除马上重设，在交叉部分的通过了if，则会等下面语句一个个取出来重设。
                    // Unload and Reset clear the old chunk's data before it is given its new
                    // coordinates, so no old blocks carry over.
                    Chunk dirtyChunk = chunksNeedRemove.Dequeue();//取出已经被遗弃的矩阵
                    
                    // 交叉!直接重用的mesh没变化所以不保存!
                    

                    newChunks.Add(dirtyChunk);//这些就是需要新添的数据，过程单拍出来，在生成时统一处理
                    dirtyChunk.Unload();//清楚当前区块的坐标信息
                    dirtyChunk.Reset();//清除其它数据...

                    // The recycled chunk takes the world coordinates of this cell, then gets its
                    // grid slot and a scene position based on centerAxis.
                    dirtyChunk.SetPos(x + map.chunkRectMinX,
                                      z + map.chunkRectMinZ);//设置成copy的那个位置
                    map.SetRectLocalChunk(dirtyChunk, x, z);//将就的复用区块设置成新的状态
                    dirtyChunk.chunkGameObject.newPos = new Vector3((dirtyChunk.chunkX << 4) - centerAxis.x, 0, (dirtyChunk.chunkZ << 4) - centerAxis.z);

                    // Edge cells of the rectangle get terrain and light but no mesh; in this
                    // coroutine their GameObjects are also hidden.
                    if (x == 0 || z == 0 || x == map.chunkRectWidthX - 1 || z == map.chunkRectWidthZ - 1)
                    {
                        dirtyChunk.chunkGameObject.gameObject.SetActiveRecursively(false);
                        dirtyChunk.needGenMesh = false;
                    }
                }
                else//这个矩阵是两个区块矩阵的重用网格区域
                {
                    // 保存那些可重用的区块中应该保存的数据
                    if (x == 0 || z == 0 || x == map.chunkRectWidthX - 1 || z == map.chunkRectWidthZ - 1)
                    {
                        // Kept edge chunks are only saved if changed, and never in the tutorial or
                        // boss stage; they are not remeshed.
                        Chunk currentChunk = map.GetRectLocalChunk(x, z);
                        if (currentChunk.isBlockDirty && !isTutorial && !isInBossStage)
                        {
                            MonoInstance<ChunkProvider>.instance.SaveChunk(currentChunk, false);
                        }
                    }
                    else
                    {
                        // Saves changed kept chunks before any relight or remesh below.
                        Chunk needReuseChunk = map.GetRectLocalChunk(x, z);
                        if (needReuseChunk.isBlockDirty && !isTutorial && !isInBossStage)
                        {
                            MonoInstance<ChunkProvider>.instance.SaveChunk(needReuseChunk, false);
                        }

                        // 这到不错大体意思是只需要将gameObject的一个区块对应到新的位置
                        if (deltaData.deltaX > 0 && x == map.chunkRectWidthX - 1 - deltaData.deltaX || // x右移(diff右侧)
                            deltaData.deltaX < 0 && x == -deltaData.deltaX || // x左移(在左侧)
                            deltaData.deltaZ > 0 && z == map.chunkRectWidthZ - 1 - deltaData.deltaZ ||//z上移(页头)
                            deltaData.deltaZ < 0 && z == -deltaData.deltaZ)// z下移(页面尾部)
                        {

                            // Kept chunks on the column or row that was the old rectangle's edge
                            // had no mesh; after the move they are inside, so they are remeshed.
                            // With width 16 and deltaX 2, old local 15 becomes x = 13.
                            needReuseChunk.chunkGameObject.Reset();//重设网格中顶点，颜色，法线，索引信息
                            needGenMeshChunks.Add(needReuseChunk);//添加这些区块，标记其将要发生错位修改网格信息
                            needReuseChunk.needGenMesh = true;//设置这些复用的区块需要修改可见网格信息
                        }
                        else if (deltaData.needUpdateLight)
                        {
                            needReuseChunk.chunkGameObject.Reset();//重设网格中顶点，颜色，法线，索引信息
                            needGenMeshChunks.Add(needReuseChunk);//添加这些区块，标记其将要发生错位修改网格信息
                            needReuseChunk.needGenMesh = true;//设置这些复用的区块需要修改可见网格信息
                        }

                        // 之所以<betw..>是因为此区块每向左或者向右移动一个距离，就回有一个新区块（可以认为当前区块的邻居区块）要放上Light信息
                        if (deltaData.deltaX > 0 && x == map.chunkRectWidthX - 1 - deltaData.deltaX - 1 || // x右移(betwThisAndDiff)
                            deltaData.deltaX < 0 && x == -deltaData.deltaX + 1 || // x左移(betwThisAndDiff)
                            deltaData.deltaZ > 0 && z == map.chunkRectWidthZ - 1 - deltaData.deltaZ - 1 || // z上移(betwThisAndDiff)
                           (deltaData.deltaZ < 0 && z == -deltaData.deltaZ + 1) && !deltaData.needUpdateLight)
                        {
                                // One column further in than the old edge (x = 12 in the same
                                // example), only sky light is spread across the border toward the
                                // new neighbours.
                                needSpreadLightChunks.Add(needReuseChunk);
                        }
                    }
                }
            }
        }
        // 对新生成区块继续增加Terrain信息
        loadedProgress = 0.4f;
        // Terrain and decorations are generated only for the recycled chunks; kept chunks keep
        // their blocks.
        yield return new WaitForEndOfFrame();
        // Terrain comes first because decoration, light and meshing all read the blocks.
        terrainGenerator.GenerateChunkTerrain(newChunks);//创造基本地形
        terrainGenerator.Populate(newChunks);//创造地形装饰物

        loadedProgress = 0.6f;
        yield return new WaitForEndOfFrame();
        // 对所有新生成区块和可重用区块增加光照信息
        lightProcessor.LightChunks(newChunks);
        // Every chunk is lit inside itself first; then sky light is spread across chunk borders
        // for all three lists, so neighbours are already lit when it spreads.
        lightProcessor.LightChunks(needGenMeshChunks);
        lightProcessor.SpreadExtBoundarySkyLight(newChunks);
        lightProcessor.SpreadExtBoundarySkyLight(needGenMeshChunks);
        lightProcessor.SpreadExtBoundarySkyLight(needSpreadLightChunks);

        // 增加Mesh信息
        loadedProgress = 0.8f;
        yield return new WaitForEndOfFrame();
        // Only new and remesh-flagged chunks get mesh data; the queue filled here is drained at
        // the end of this coroutine.
        meshGenerator.GenerateMeshes(newChunks);
        meshGenerator.GenerateMeshes(needGenMeshChunks);

        loadedProgress = 1f;
        // The half-second wait lets the full progress bar show before it is hidden.
        yield return new WaitForSeconds(0.5f);

        Chunk genChunk = null;

        // Converts everything left in the mesh queue in one go, since the player is waiting behind
        // the progress screen anyway.
        while (map.chunksNeedToMesh.Count > 0)
        {
            genChunk = map.chunksNeedToMesh.Dequeue();

            genChunk.chunkGameObject.newPos = new Vector3((genChunk.chunkX << 4) - centerAxis.x, 0, (genChunk.chunkZ << 4) - centerAxis.z);

            genChunk.chunkGameObject.CreateFromChunk(genChunk);
            genChunk.chunkGameObject.transform.position = genChunk.chunkGameObject.newPos;
        }

        // Setting isLoaded hands the frame loop back to Update.
        isLoaded = true;
        MonoInstance<GameSceneController>.instance.HideProgress();
        oldCenterAxis = centerAxis;
    }

    /// <summary>
    /// First full build of the rectangle: terrain for every chunk, decorations and the base camp,
    /// lighting, meshes for the visible chunks nearest the centre first, then a save; it yields
    /// between stages so the progress bar can update.
    /// </summary>
    IEnumerator GenerateWorld()
    {
        // Visible chunks are the ones that get decorations and meshes; all chunks get terrain and
        // light so visible chunks have lit neighbours.
        List<Chunk> allVisibleChunks = map.GetAllVisibleChunks();
        List<Chunk> allChunks = map.GetAllChunks();//这个矩阵只是用来生成地形信息

        // 这里因为第一渲染只有10*10区块，所以后面开始有一个渐变加载的过程
        MyProfiler.Start();
        // Runs synchronously before the first yield, so StartCoroutine in Init returns only after
        // terrain exists.
        GenerateTerrain(allChunks);
        MyProfiler.EndAndLog("Generate Terrain");

        loadedProgress = 0.4f;
        yield return new WaitForEndOfFrame();

        MyProfiler.Start();
        GenerateWorldDecorations(allVisibleChunks);
        MyProfiler.EndAndLog("Generate World Decorations");

        // The base camp is built once per world; isBaseCampGenerated is saved with the world, so a
        // loaded world doesn't rebuild it.
        if (!isBaseCampGenerated && !isTutorial)
        {
            MyProfiler.Start();
            baseCampGenerator.GenerateBuildings(playerSpawnPosition);
            isBaseCampGenerated = true;
            MyProfiler.EndAndLog("Generate Base Camp");
        }


        MyProfiler.Start();
        GenerateLighting(allChunks);
        MyProfiler.EndAndLog("Generate Lighting");

        loadedProgress = 0.6f;
        yield return new WaitForEndOfFrame();

        // Sorting by distance from the centre puts the chunks near the player first in the mesh
        // queue.
        allChunks.Sort(ChunksComparedByDistanceFromMapCenter);

        MyProfiler.Start();
        // Every chunk is first marked not to mesh, then only the visible ones are marked to mesh,
        // so hidden border chunks keep light but get no mesh.
        for (var i = 0; i < allChunks.Count; i++)
        {
            allChunks[i].needGenMesh = false;
        }

        for (var i = 0; i < allVisibleChunks.Count; i++)
        {
            allVisibleChunks[i].needGenMesh = true;
        }

        // The whole sorted list is passed in; needGenMesh decides which chunks actually get a
        // mesh.
        meshGenerator.GenerateMeshes(allChunks);
        MyProfiler.EndAndLog("Generate Meshes");

        loadedProgress = 0.8f;
        yield return new WaitForEndOfFrame();

        //把所有信息转到Mesh中
        Chunk chunk = null;

        // Converts all queued chunks before loading ends, placing each at its scene position.
        while (map.chunksNeedToMesh.Count > 0)
        {
            chunk = map.chunksNeedToMesh.Dequeue();

            chunk.chunkGameObject.newPos = new Vector3((chunk.chunkX << 4) - centerAxis.x, 0, (chunk.chunkZ << 4) - centerAxis.z);

            chunk.chunkGameObject.CreateFromChunk(chunk);
            chunk.chunkGameObject.transform.position = chunk.chunkGameObject.newPos;
        }

        //保存基地的GEN，防止此生成器被外界修改
        MonoInstance<ChunkProvider>.instance.SaveChunks(baseCampGenerator.populatedChunks, false);
        // Saves the new world at once, outside boss stages and the tutorial, so the generated base
        // camp and spawn survive a crash.
        if (!isInBossStage&&! isTutorial)
        {
            SaveHelper.SaveWorldData(this);
        }

        loadedProgress = 1f;
        yield return new WaitForSeconds(0.5f);

        // The scene time is set and progress hidden only once isLoaded lets Update run.
        isLoaded = true;
        MonoInstance<TimeManager>.instance.SetSceneTime();
        MonoInstance<GameSceneController>.instance.HideProgress();
        // A player saved while dead is sent straight to the revive screen.
        if (player.IsDead)
        {
            MonoInstance<GameSceneController>.instance.ShowRevive();
            player.OnStartDie();
        }

        oldCenterAxis = centerAxis;
        //教学关相关
        if (isTutorial)
        {
            NGUITools.SetActive(MonoInstance<TutorialManager>.instance.btSkip, true);
        }
       
    }

    /// <summary>
    /// Decorations are added after terrain; this wrapper runs only the populate step.
    /// </summary>
    void GenerateWorldDecorations(List<Chunk> chunks)
    {
        terrainGenerator.Populate(chunks);
    }

    /// <summary>
    /// Lights each chunk, then spreads sky light across chunk borders; the order matters because
    /// the spread reads light from both sides.
    /// </summary>
    void GenerateLighting(List<Chunk> chunks)
    {
        lightProcessor.LightChunks(chunks);
        lightProcessor.SpreadExtBoundarySkyLight(chunks);
    }

    /// <summary>
    /// Fills the given chunks' block data from the terrain generator; it must come before
    /// decorations and light.
    /// </summary>
    void GenerateTerrain(List<Chunk> chunks)
    {
        terrainGenerator.GenerateChunkTerrain(chunks);
    }

    /// <summary>
    /// Sorts chunks by 2D distance from the rectangle centre, with the chunk's x and z put in a
    /// vector's x and y; with centre (8, 8), chunk (9, 8) at distance 1 comes before (12, 8) at
    /// distance 4.
    /// </summary>
    int ChunksComparedByDistanceFromMapCenter(Chunk firstChunk, Chunk secondChunk)
    {
        Vector3 mapCenterPos = new Vector3(map.GetChunkRectCenterX(), map.GetChunkRectCenterZ(), 0);
        return Vector3.Distance(new Vector3(firstChunk.chunkX, firstChunk.chunkZ, 0), mapCenterPos).CompareTo(Vector3.Distance(new Vector3(secondChunk.chunkX, secondChunk.chunkZ, 0), mapCenterPos));
    }

    /// <summary>
    /// Places the held block at the ray hit and uses one item from the hand; nothing happens when
    /// nothing is held or the stack is empty.
    /// </summary>
    public void AddBlockAt(Vector3 rayHitPos)
    {
        if (currentHoldItemId < 0)
        {
            return;
        }

        if (handHolder.GetCurrentHoldItemCount() > 0)
        {
            // The hand item changes only when BlockAdder reports that a block was placed.
            if (blockAdder.AddBlockAt(rayHitPos))//挪动光标位置的算法，算法负责确定放在上下左右哪个位置
            {
                // A water bucket is swapped for an empty bucket instead of being used up.
                if(handHolder.currentHoldItemId == Item.waterBucket.id)
                {
                    handHolder.ChangeCurrentHoldItem(Item.emptyBucket.id);
                    MonoInstance<AudioManager>.instance.PlayBlockWater();
                }
                else
                {
                    handHolder.RemoveCurrentHoldItem();//移除当前手上物品
                }
            }
        }
    }

    /// <summary>
    /// 标记草地或土地为耕地，以供植物生长
    /// </summary>
    /// <param name="position"></param>
    public void SetDirtToFarmland(Vector3i position)
    {
        // The input is a scene position; adding centerAxis turns it into world blocks for the map
        // calls.
        position += centerAxis;

        // Returns without changes if the block isn't in the loaded map.
        if (!map.IsBlockExist(position.x, position.y, position.z))
            return;

        BlockType blockType = map.GetBlockType(position.x, position.y, position.z);

        if (blockType == BlockType.GrassLand || blockType == BlockType.Dirt)
        {
            // Only grass or dirt with air directly above can become farmland, and y < 127 keeps y
            // + 1 inside the column.
            if (position.y < 127 && map.GetBlockType(position.x, position.y + 1, position.z) == BlockType.Air)
            {
                // Splits the world block into chunk and local parts: x = 37 gives chunk 2 and
                // local 5, x = -3 gives chunk -1 and local 13.
                int meshGridX = position.x >> 4;
                int meshGridZ = position.z >> 4;

                int blockX = position.x & 15;
                int blockY = position.y;
                int blockZ = position.z & 15;

                // 设置土地和区块
                Chunk chunk = map.GetChunk(meshGridX, meshGridZ);
                // The block metadata is reset to 0 along with the type change.
                chunk.SetBlockType(blockX, blockY, blockZ, BlockType.FarmLand);
                chunk.SetBlockMetaData(blockX, blockY, blockZ, 0);
                // markedUpdate flags the chunk for a rebuild; the background rebuild won't remesh
                // a chunk flagged this way during a sky-light refresh.
                chunk.markedUpdate = true;
            }
        }
    }

    /// <summary>
    /// Skips to day only at night, outside dungeons and when the player isn't hurt; after that it
    /// waits for any rebuild, moves the clock forward and asks for a sky-light refresh.
    /// </summary>
    public void SkipNight()
    {
        // 白天不允许跳过
        if (!MonoInstance<DayNightCycleController>.instance.IsSkyDark())
        {
            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_sleep_day"]);
            return;
        }
        // dungeon中不允许跳过
        if (isInBossStage)
        {
            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_sleep_dungeon"]);
            return;
        }
        // 受攻击后不允许跳过
        if (player.IsInHurtState)
        {
            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_sleep_hurt"]);
            return;
        }

        // Joins the rebuild thread before clearing its queue, so no chunk is queued after the
        // clear.
        if (IsBackgroundThreadWorking)
        {
            thread.Join();
        }

        // Queued meshes were built with night light, so they are dropped; the refresh rebuilds
        // them.
        map.chunksNeedToMesh.Clear();
        // The day-night controller computes the new tick count from the current one; it is stored
        // and then forced onto the sky.
        timeTicks = MonoInstance<DayNightCycleController>.instance.SetToDayTime(timeTicks);
        MonoInstance<DayNightCycleController>.instance.ForceSetTime(timeTicks);

        // The next UpdateChunkRectByPlayer passes this flag on, so the background rebuild runs
        // even with zero movement and remeshes the kept chunks.
        NeedUpdateSkyLight = true;
        MonoInstance<GameSceneController>.instance.TweenBlackMask();
    }

    public bool IsBackgroundThreadWorking
    {
        get
        {
            // A thread counts as working once it has started and until it has stopped; a null
            // thread counts as idle.
            return thread != null && (thread.ThreadState & System.Threading.ThreadState.Stopped) != System.Threading.ThreadState.Stopped && (thread.ThreadState & System.Threading.ThreadState.Unstarted) != System.Threading.ThreadState.Unstarted;
        }
    }

    /// <summary>
    /// Clears needRespawn and rebuilds the world at the given world position; RespawnPlayer and
    /// other callers go through here.
    /// </summary>
    public void TransportPlayer(Vector3 position)
    {
        needRespawn = false;
        CreateTerrainAfterTransport(position); //重生
    }

    private void ResetCenterAxisOnStart(Vector3 position)
    {
        // 根据玩家初始位置，重设偏移量
        diffAxis = new Vector3i(MathHelper.FastFloor(position.x) / AXIS_INTERNAL * AXIS_INTERNAL, 0,
                                MathHelper.FastFloor(position.z) / AXIS_INTERNAL * AXIS_INTERNAL);
        // Adds the snapped spawn offset to the current axis; InitPlayerPos then subtracts
        // diffAxis.
        centerAxis.x += diffAxis.x;
        centerAxis.z += diffAxis.z;

        // indicator
        MonoInstance<IndicatorManager>.instance.ResetPositionByCenterAxis();
    }

    /// <summary>
    /// Moves the scene origin only for far teleports: it keeps centerAxis if the target is within
    /// 512 blocks of the player on both axes, otherwise it snaps the axis to the target's 512 grid.
    /// </summary>
    private void ResetCenterAxis(Vector3 position)
    {
        // player.pos is in scene space; adding centerAxis gives the world position to compare with
        // the target.
        Vector3 realPosition = player.pos;
        realPosition += centerAxis; // 又偏回真实的坐标理论值

        // 如果范围在一个矩阵网格之内，不用重置
        if (Mathf.Max(Mathf.Abs(realPosition.x - position.x), Mathf.Abs(realPosition.z - position.z)) < 512f)
        {
            // The check uses the larger of the x and z distances, so 500 blocks in x and 600 in z
            // still moves the axis.
            return;
        }

        // The new axis comes from the target alone, not from the old axis; integer division rounds
        // toward zero, so x = -700 gives -512.
        centerAxis = new Vector3i(MathHelper.FastFloor(position.x) / AXIS_INTERNAL * AXIS_INTERNAL, 0,
                                  MathHelper.FastFloor(position.z) / AXIS_INTERNAL * AXIS_INTERNAL);

        // indicator
        MonoInstance<IndicatorManager>.instance.ResetPositionByCenterAxis();
    }

    /// <summary>
    /// 玩家死亡后重生生成的新的地形
    /// </summary>
    /// <param name="position"></param>
    private void CreateTerrainAfterTransport(Vector3 position)
    {
        // Waits for any rebuild so that the rectangle and centerAxis don't change while the thread
        // reads them.
        if (IsBackgroundThreadWorking)
        {
            thread.Join();
        }

        // The axis is reset before the player moves, so the subtraction below uses the new origin.
        ResetCenterAxis(position);

        // 注意使用偏移量
        Vector3 newPosition = new Vector3(position.x - centerAxis.x, position.y, position.z - centerAxis.z); 
        // Places the player in scene space: a world target x of 1300 with centerAxis.x 1024
        // becomes 276.
        player.Transport(newPosition);


        // Reads the current rectangle centre without the lock; the background thread has already
        // been joined.
        int playerShiftToCenterX = map.chunkRectMinX + (map.chunkRectWidthX >> 1);
        int playerShiftToCenterZ = map.chunkRectMinZ + (map.chunkRectWidthZ >> 1);


        // The target is a world position, so the chunk comes straight from it without adding
        // centerAxis.
        playerInChunkX = MathHelper.FastFloor(position.x) >> 4;
        playerInChunkZ = MathHelper.FastFloor(position.z) >> 4;

        int deltaX = playerInChunkX - playerShiftToCenterX;
        int deltaZ = playerInChunkZ - playerShiftToCenterZ;

        // Turns on the loading path in Update until the coroutine started below sets isLoaded
        // again.
        isLoaded = false;
        loadedProgress = 0f;
        MonoInstance<GameSceneController>.instance.ShowProgress();

        // Leaving a boss stage restores the sky, music, indicator and render level, recentres the
        // map on the target chunk and regenerates everything with GenerateWorld.
        if (isInBossStage)
        {
            MonoInstance<DayNightCycleController>.instance.Initialize(timeTicks);
            NeedUpdateSkyLight = false;
            isInBossStage = false;
            if (GlobalData.showIndicator)
            {
                MonoInstance<IndicatorManager>.instance.ShowIndicator();
            }
            MonoInstance<AudioManager>.instance.StopDungeonMusic();
            MonoInstance<GameSceneController>.instance.uiPlaying.SetBossHealthVisibility(false);

            // Recentres the grid on the target chunk before GenerateWorld reads the chunks.
            map.ResetMapCenter(playerInChunkX, playerInChunkZ);
            MonoInstance<GameSceneController>.instance.SetRenderLevel(GlobalData.mapSizeLevel);
            MonoInstance<DayNightCycleController>.instance.sun.renderer.enabled = true;

            // Recycles pooled particles, projectiles, drops and animals left in the dungeon.
            RecycleAllUnusedInPool();
            StartCoroutine(GenerateWorld());
        }
        else
        {
            // The tutorial map never moves; with zero deltas every chunk counts as overlap, so
            // none is recycled.
            if (isTutorial)
            {
                deltaX = deltaZ = 0;
            }

            // The request is built before NeedUpdateSkyLight is cleared, so a pending sky refresh
            // is carried into this rebuild.
            StartCoroutine(AsyncGenereteTerrain(new DeltaData(deltaX, deltaZ, NeedUpdateSkyLight)));

            NeedUpdateSkyLight = false;
        }
    }

    /// <summary>
    /// 在后台线程中根据玩家的区块偏移生成新的区块矩阵
    /// </summary>
    /// <param name="deltaData"></param>
    public void TestAsnycDynamicCreateTearrain(DeltaData deltaData)
    {
        // Returns when there is no movement and no light request, which is the usual case on most
        // frames.
        if (!deltaData.needUpdateLight && deltaData.deltaX == 0 && deltaData.deltaZ == 0)
        {
            return;
        }

        // Stays true once set, which turns on the mesh pacing in Update.
        isDynamicBuild = true;
        // The lock keeps two calls from starting two threads at once; the try makes thread start
        // errors appear as warnings.
        lock (this)
        {
            try
            {
                if (IsBackgroundThreadWorking)
                {
                    // 偏移不大时等待上一次的生成完成
                    if (Mathf.Abs(deltaData.deltaX) <= 1 && Mathf.Abs(deltaData.deltaZ) <= 1)
                    {
                        // If a rebuild is still running and the player moved at most one chunk on
                        // each axis, this call does nothing; the next frame recomputes the delta
                        // from the updated rectangle.
                        return;
                    }

                    // A larger jump waits for the running rebuild to end before starting a new
                    // one.
                    if (IsBackgroundThreadWorking)
                    {
                        thread.Join();
                    }
                }

                // A background thread, so it won't keep the process alive on exit; the DeltaData
                // is boxed into the start argument.
                thread = new System.Threading.Thread(new ParameterizedThreadStart(TestDynamicCreateTearrain2));
                thread.IsBackground = true;
                thread.Start(deltaData);

                // Cleared only after the thread has started, so a failed start leaves the request
                // for the next frame.
                if (deltaData.needUpdateLight)
                {
                    NeedUpdateSkyLight = false;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }
    }

    /// <summary>
    /// 创造基础地形的方法
    /// </summary>
    /// <param name="o"></param>
    void TestDynamicCreateTearrain2(object o)
    {
        // Background version of the rectangle rebuild; it mirrors AsyncGenereteTerrain without
        // yields or progress updates, only the rectangle move is done under the map lock, and the
        // recycled edge chunks are not hidden.
        DeltaData deltaData = (DeltaData)o;

        // Reads the rectangle bounds without the lock; the main thread reads these bounds but
        // doesn't change them.
        int newChunkRectMinX = map.chunkRectMinX + deltaData.deltaX;
        int newChunkRectMinZ = map.chunkRectMinZ + deltaData.deltaZ;

        for (int i = 0; i < map.chunkRectWidthX; i++)
        {
            for (int j = 0; j < map.chunkRectWidthZ; j++)
            {
                oldGridIntersectionFlags[i, j] = false;
                newGridIntersectionFlags[i, j] = false;
            }
        }

        // Same overlap ranges as the coroutine: moving +2 with width 16 keeps world chunks 2..15.
        int xStart = newChunkRectMinX;
        int xEnd = map.chunkRectMaxX;

        // A negative delta moves the overlap to the old rectangle's low end.
        if (newChunkRectMinX < map.chunkRectMinX)//左移
        {
            xStart = map.chunkRectMinX;
            xEnd = newChunkRectMinX + map.chunkRectWidthX;
        }

        int zStart = newChunkRectMinZ;
        int zEnd = map.chunkRectMaxZ;

        if (newChunkRectMinZ < map.chunkRectMinZ)//下移
        {
            zStart = map.chunkRectMinZ;
            zEnd = newChunkRectMinZ + map.chunkRectWidthZ;
        }

        //标记复用区块              老矩阵位置                         根据偏移重新计算网格位置
        for (var x = xStart; x < xEnd; x++)//标记复用区块，即矩形的网格交叉部分区块，需要继续用到
        {
            // Flags each overlapping chunk at its old and new local indexes.
            for (var z = zStart; z < zEnd; z++)
            {
                oldGridIntersectionFlags[x - map.chunkRectMinX, z - map.chunkRectMinZ] = true;//标记老矩阵中这些区块被重用了
                newGridIntersectionFlags[x - newChunkRectMinX, z - newChunkRectMinZ] = true;//标记新矩阵中这些矩形网格重用了
            }
        }


        // Recycled and kept chunks are sorted outside the lock, since this only reads the grid.
        Queue<Chunk> chunksNeedRemove = new Queue<Chunk>();
        List<Chunk> chunksDontRemove = new List<Chunk>();

        //找到老矩阵中不需要重用的区块，这个矩阵内所有的随时可以重用
        for (var x = 0; x < map.chunkRectWidthX; x++)
        {
            for (var z = 0; z < map.chunkRectWidthZ; z++)
            {
                //这个区块位于矩形网格的交叉区域，那么可以重用
                if (!oldGridIntersectionFlags[x, z])//没有标记为复用
                {
                    chunksNeedRemove.Enqueue(map.GetRectLocalChunk(x, z));//这个就是可以用来新建的，前提是如果那个区块需要保存的话要保存一下
                }
                else
                {
                    chunksDontRemove.Add(map.GetRectLocalChunk(x, z));// 这个区块位于上次生成区块的矩阵中！并且是要左右或者是上下偏移区块的位置上
                }//所以不需要新建它，因为它已经存在了，如果移动路线连续，矩阵复用的会越来越多
            }
        }

        // Kept chunks move to their new cells and the bounds update inside one lock, so
        // UpdateChunkRectByPlayer never reads a centre that doesn't match the grid.
        Monitor.Enter(map); // the main thread reads chunks meanwhile: it sees the grid and the rect move together
        for (var i = 0; i < chunksDontRemove.Count; i++)
        {                                               // 重新设置复用区块在矩形中的位置（矩形未发生大的偏移，由于这个矩阵是用来生成很多次，每一个可复用的就退到矩阵中一个位置）
            Chunk canUseReSetPosChunk = chunksDontRemove[i];
            map.SetRectLocalChunk(canUseReSetPosChunk, canUseReSetPosChunk.chunkX - newChunkRectMinX, canUseReSetPosChunk.chunkZ - newChunkRectMinZ);
        }

        // The block bounds below are the chunk bounds shifted left by 4 (times 16), matching 16
        // blocks per chunk.
        map.chunkRectMinX = newChunkRectMinX;
        map.chunkRectMinZ = newChunkRectMinZ;
        map.chunkRectMaxX = map.chunkRectMinX + map.chunkRectWidthX;
        map.chunkRectMaxZ = map.chunkRectMinZ + map.chunkRectWidthZ;

        map.chunkRectMinBlockX = map.chunkRectMinX << 4;
        map.chunkRectMaxBlockX = map.chunkRectMaxX << 4;

        map.chunkRectMinBlockZ = map.chunkRectMinZ << 4;
        map.chunkRectMaxBlockZ = map.chunkRectMaxZ << 4;
        Monitor.Exit(map);


        // The same three lists as in the coroutine: recycled chunks, kept chunks to remesh, and
        // kept chunks that only spread light.
        List<Chunk> newChunks = new List<Chunk>();
        List<Chunk> needGenMeshChunks = new List<Chunk>();
        List<Chunk> needSpreadLightChunks = new List<Chunk>();

        // 生成复用区块剩余的一半区块设置新的网格位置，也进行拆分排序
        for (var z = map.chunkRectWidthZ - 1; z >= 0; z--)
        {
            // Recycled chunks are placed z high to low, x low to high, as in the coroutine.
            for (var x = 0; x < map.chunkRectWidthX; x++)
            {
                // Cells outside the overlap get a pooled chunk; the pool has exactly one chunk for
                // each such cell.
                if (!newGridIntersectionFlags[x, z])//没在新矩阵矩形网格交叉部分中进行重设
                {                                   // ！！ 不在交叉网格中就可以通过删除马上重设，在交叉部分的通过了if，则会等下面语句一个个取出来重设。
                    // The recycled chunk is cleared and moved without the lock; Update's mesh
                    // check skips chunks that still need a mesh.
                    Chunk dirtyChunk = chunksNeedRemove.Dequeue();//取出已经被遗弃的矩阵

                    // 交叉!直接重用的mesh没变化所以不保存!


                    newChunks.Add(dirtyChunk);//这些就是需要新添的数据，过程单拍出来，在生成时统一处理
                    dirtyChunk.Unload();//清楚当前区块的坐标信息
                    dirtyChunk.Reset();//清除其它数据...

                    dirtyChunk.SetPos(x + map.chunkRectMinX,
                                      z + map.chunkRectMinZ);//设置成copy的那个位置
                    map.SetRectLocalChunk(dirtyChunk, x, z);//将就的复用区块设置成新的状态
                    dirtyChunk.chunkGameObject.newPos = new Vector3((dirtyChunk.chunkX << 4) - centerAxis.x, 0, (dirtyChunk.chunkZ << 4) - centerAxis.z);

                    // Edge cells get no mesh; unlike the coroutine, their GameObjects stay active,
                    // because SetActive is only allowed on the main thread.
                    if (x == 0 || z == 0 || x == map.chunkRectWidthX - 1 || z == map.chunkRectWidthZ - 1)
                    {
                        // needGenMesh false keeps edge chunks out of the mesh build while they
                        // still provide light at the border.
                        dirtyChunk.needGenMesh = false;
                    }
                }
                else//这个矩阵是两个区块矩阵的重用网格区域
                {
                    // 保存那些可重用的区块中应该保存的数据
                    if (x == 0 || z == 0 || x == map.chunkRectWidthX - 1 || z == map.chunkRectWidthZ - 1)
                    {
                        // Kept edge chunks are saved if changed; saving is skipped in the tutorial
                        // and boss stage.
                        Chunk currentChunk = map.GetRectLocalChunk(x, z);
                        if (currentChunk.isBlockDirty && !isTutorial && !isInBossStage)
                        {
                            MonoInstance<ChunkProvider>.instance.SaveChunk(currentChunk, false);
                        }
                    }
                    else
                    {
                        // Kept interior chunks are saved if changed before the relight decision.
                        Chunk needReuseChunk = map.GetRectLocalChunk(x, z);
                        if (needReuseChunk.isBlockDirty && !isTutorial && !isInBossStage)
                        {
                            MonoInstance<ChunkProvider>.instance.SaveChunk(needReuseChunk, false);
                        }

                        // 这到不错大体意思是只需要将gameObject的一个区块对应到新的位置
                        if (deltaData.deltaX > 0 && x == map.chunkRectWidthX - 1 - deltaData.deltaX || // x右移(diff右侧)
                            deltaData.deltaX < 0 && x == -deltaData.deltaX || // x左移(在左侧)
                            deltaData.deltaZ > 0 && z == map.chunkRectWidthZ - 1 - deltaData.deltaZ ||//z上移(页头)
                            deltaData.deltaZ < 0 && z == -deltaData.deltaZ)// z下移(页面尾部)
                        {

                            // The old edge column or row now lies inside the rectangle and is
                            // remeshed: deltaZ -1 with width 16 selects z = 1.
                            needReuseChunk.chunkGameObject.Reset();//重设网格中顶点，颜色，法线，索引信息
                            needGenMeshChunks.Add(needReuseChunk);//添加这些区块，标记其将要发生错位修改网格信息
                            needReuseChunk.needGenMesh = true;//设置这些复用的区块需要修改可见网格信息
                        }
                        else if (deltaData.needUpdateLight && !needReuseChunk.markedUpdate)
                        {
                            
                                // On a sky refresh, every kept interior chunk is remeshed except
                                // those flagged with markedUpdate.
                                needReuseChunk.chunkGameObject.Reset();//重设网格中顶点，颜色，法线，索引信息
                                needGenMeshChunks.Add(needReuseChunk);//添加这些区块，标记其将要发生错位修改网格信息
                                needReuseChunk.needGenMesh = true;//设置这些复用的区块需要修改可见网格信息
                         }

                        // 之所以<betw..>是因为此区块每向左或者向右移动一个距离，就回有一个新区块（可以认为当前区块的邻居区块）要放上Light信息
                        if (deltaData.deltaX > 0 && x == map.chunkRectWidthX - 1 - deltaData.deltaX - 1 || // x右移(betwThisAndDiff)
                            deltaData.deltaX < 0 && x == -deltaData.deltaX + 1 || // x左移(betwThisAndDiff)
                            deltaData.deltaZ > 0 && z == map.chunkRectWidthZ - 1 - deltaData.deltaZ - 1 || // z上移(betwThisAndDiff)
                           (deltaData.deltaZ < 0 && z == -deltaData.deltaZ + 1) && !deltaData.needUpdateLight)
                        {
                            // One row further in than the old edge, only sky light is spread
                            // across the border.
                            needSpreadLightChunks.Add(needReuseChunk);
                        }
                    }
                }
            }
        }

        // Terrain and decoration are generated for recycled chunks only.
        terrainGenerator.GenerateChunkTerrain(newChunks);//创造基本地形
        terrainGenerator.Populate(newChunks);//创造地形装饰物
        // 对所有新生成区块和可重用区块增加光照信息
        lightProcessor.LightChunks(newChunks);
        // Chunks are lit inside first, then sky light is spread across borders for all three
        // lists, as in the coroutine.
        lightProcessor.LightChunks(needGenMeshChunks);
        lightProcessor.SpreadExtBoundarySkyLight(newChunks);
        lightProcessor.SpreadExtBoundarySkyLight(needGenMeshChunks);
        lightProcessor.SpreadExtBoundarySkyLight(needSpreadLightChunks);

        // Uses the thread's own generator; the meshes it queues are converted later by Update, one
        // per frame.
        asyncMeshGenerator.GenerateMeshes(newChunks);
        asyncMeshGenerator.GenerateMeshes(needGenMeshChunks);
    }

    /// <summary>
    /// Builds the dungeon arena: it recentres the map at the origin, hides every chunk GameObject,
    /// generates and lights the boss-stage chunks, places the player on the boss portal, meshes the
    /// visible chunks nearest the centre first, then starts the dungeon music.
    /// </summary>
    IEnumerator GenerateBossStageWorld()
    {
        // Recentres at chunk (0, 0), so the arena always uses the same chunk coordinates whatever
        // the overworld position.
        map.ResetMapCenter(0, 0);

        List<Chunk> allChunks = map.GetAllChunks();
        List<Chunk> allChunksInBossStage = map.GetAllChunksInBossStage();
        List<Chunk> allVisibleChunks = map.GetAllVisibleChunksInBossStage();

        // All chunk objects are hidden first; CreateFromChunk below shows only the arena's meshed
        // chunks.
        for (var i = 0; i < allChunks.Count; i++)
        {
            allChunks[i].chunkGameObject.gameObject.SetActiveRecursively(false);
        }

        // Queued overworld meshes would draw in the arena, so they are dropped.
        map.chunksNeedToMesh.Clear();

        // Runs before the first yield, so EnterBossStage spawns the boss only after the arena
        // terrain exists.
        GenerateTerrain(allChunksInBossStage);

        loadedProgress = 0.25f;
        yield return new WaitForEndOfFrame();
        GenerateWorldDecorations(allVisibleChunks);
        Vector3 spawnPosition = playerSpawnPositionInBossStage;

        // The portal is built on the terrain, and the returned height plus 2 puts the player above
        // it.
        spawnPosition.y = portalController.CreateBossPortal() + 2;
        player.Transport(spawnPosition);

        GenerateLighting(allChunksInBossStage);

        loadedProgress = 0.5f;
        yield return new WaitForEndOfFrame();
        // Nearest chunks first, as in GenerateWorld, and only visible chunks are marked to mesh.
        allChunksInBossStage.Sort(ChunksComparedByDistanceFromMapCenter);

        for (var i = 0; i < allChunksInBossStage.Count; i++)
        {
            allChunksInBossStage[i].needGenMesh = false;
        }

        for (var i = 0; i < allVisibleChunks.Count; i++)
        {
            allVisibleChunks[i].needGenMesh = true;
        }

        // Uses the main-thread generator; EnterBossStage has already joined the background thread.
        meshGenerator.GenerateMeshes(allChunksInBossStage);

        loadedProgress = 0.75f;
        yield return new WaitForEndOfFrame();
        Chunk chunk = null;

        // Converts all arena meshes before the progress bar closes.
        while (map.chunksNeedToMesh.Count > 0)
        {
            chunk = map.chunksNeedToMesh.Dequeue();

            chunk.chunkGameObject.newPos = new Vector3((chunk.chunkX << 4) - centerAxis.x, 0, (chunk.chunkZ << 4) - centerAxis.z);

            chunk.chunkGameObject.CreateFromChunk(chunk);
            chunk.chunkGameObject.transform.position = chunk.chunkGameObject.newPos;
        }

        // This value is overwritten at once; only 1 is shown before the wait.
        loadedProgress = 0.9f;

        loadedProgress = 1f;
        yield return new WaitForSeconds(0.5f);

        // Update resumes with isInBossStage true, so the chunk rectangle no longer follows the
        // player.
        isLoaded = true;
        MonoInstance<GameSceneController>.instance.HideProgress();
        MonoInstance<AudioManager>.instance.PlayDungeonMusic();
        oldCenterAxis = centerAxis;
    }

    /// <summary>
    /// Enters a dungeon: it takes the entry items, saves and clears the overworld, switches to boss
    /// settings, moves the player and starts arena generation, then spawns the boss.
    /// </summary>
    public void EnterBossStage(DungeonPortalInfo dungeonPortalInfo, int portalIndex)
    {
        // A missing portal or dungeon info returns before any item is taken or state changes.
        if (dungeonPortalInfo == null)
        {
            return;
        }
        DungeonInfo dungeonInfo = dungeonPortalInfo.dungeonInfo;
        if (dungeonInfo == null)
        {
            return;
        }
        Platform.FlurryDungeonEnter(portalIndex);


        bossDungeonInfo = dungeonInfo;
        dungeonIndex = portalIndex;

        // Removes each listed item id in its listed count from the package.
        for (var i = 0; i < dungeonInfo.consumableItems.Count; i++)
        {
            itemPackage.RemoveItem(dungeonInfo.consumableItems[i].id, dungeonInfo.consumableItems[i].count); 
        }

        // Joins the rebuild thread before saving and recycling, so no chunk changes during the
        // save.
        if (IsBackgroundThreadWorking)
        {
            thread.Join();
        }

        // Set here and cleared by TransportPlayer when the player leaves.
        needRespawn = true;

        player.Dismount();

        // Saves only when coming from the overworld; needRecycle true is passed to ChunkProvider
        // with the chunks.
        if (!isInBossStage)
        {
            SaveWorldData(true);
        }

        RecycleAllUnusedInPool();
        MonoInstance<IndicatorManager>.instance.HideIndicator();
        player.SetRotation(Quaternion.identity);
        // UnityEngine.Random.Range with ints excludes the upper bound, so the seed falls in
        // 0..1048575.
        bossStageSeed = UnityEngine.Random.Range(0, 1048576);
        isInBossStage = true;
        isLoaded = false;

        loadedProgress = 0F;

        // Sets a fixed render level and the health bar, turns off the sun and sets the clock to
        // 900 for the arena.
        MonoInstance<GameSceneController>.instance.SetRenderLevel(3);
        MonoInstance<GameSceneController>.instance.uiPlaying.SetBossHealthVisibility(true);
        MonoInstance<GameSceneController>.instance.uiPlaying.SetBossHealth(1f);
        MonoInstance<DayNightCycleController>.instance.sun.renderer.enabled = false;
        MonoInstance<DayNightCycleController>.instance.SetTime(900);
        MonoInstance<GameSceneController>.instance.SetLoadedProgress(loadedProgress);

        // 需要将player移到Boss战场上
        player.Transport(playerSpawnPositionInBossStage);

        // Called after player.Transport, so the distance check uses the player's new scene
        // position against the arena spawn.
        ResetCenterAxis(playerSpawnPositionInBossStage);

        MonoInstance<GameSceneController>.instance.ShowProgress();
        // The coroutine runs synchronously to its first yield, so the arena terrain is generated
        // before SpawnBoss below.
        StartCoroutine(GenerateBossStageWorld());

        // The boss takes its type, drops and health, damage and defense values from the dungeon
        // info.
        boss = MonoInstance<AnimalCreator>.instance.SpawnBoss(dungeonInfo.monsterID,
                                                                bossSpawnPosition,
                                                                dungeonInfo.dropoutItems,
                                                                dungeonInfo.healthRadio,
                                                                dungeonInfo.damageRadio,
                                                                dungeonInfo.defenseRadio);
    }

    /// <summary>
    /// Returns unused pooled objects to their pools; called before a world switch so nothing from
    /// the old area stays.
    /// </summary>
    public void RecycleAllUnusedInPool()
    {
        MonoInstance<ParticleController>.instance.RecycleAllUnused();
        MonoInstance<ProjectileFactory>.instance.RecycleAllUnused();
        MonoInstance<FallObjectController>.instance.RecycleAllUnused(); //回收地图掉落物体
        MonoInstance<AnimalCreator>.instance.RecycleAllUnused();//回收地图上除玩家外的实体
    }

    /// <summary>
    /// Sends the player to the world spawn (not the tutorial spawn) through the normal teleport
    /// rebuild, then runs the player's respawn handling.
    /// </summary>
    public void RespawnPlayer()
    {
        TransportPlayer(worldPlayerSpawnPosition);
        player.OnRespawn();
    }

    /// <summary>
    /// 当应用暂停时会自动调用这个方法，保存游戏数据，除非那时停止游戏才再这儿保存当前游戏数据
    /// 正常游戏保存数据会采用其它方式。
    /// </summary>
    /// <param name="pausing"></param>
    void OnApplicationPause(bool pausing)
    {
        // Skips saving while loading, because chunks and positions may be half built then.
        if (!isLoaded)
        {
            return;
        }

        // A dead player isn't saved.
        if (player.IsDead)
        {
            return;
        }

        if (pausing)
        {
            // Like SaveWorldData, the tutorial and boss stage are never saved.
            if (isTutorial || isInBossStage)
            {
                return;
            }

            // 最终的游戏数据存储
            GlobalDataFile.SaveData();//游戏成绩
            SaveHelper.SaveWorldData(this);
            SaveHelper.SaveTileEntities(itemConverterCtrl, portalController);
            SaveHelper.SavePlayerData(player, itemPackage);


            // Changed chunks are saved only when no rebuild thread is running, so the save never
            // reads chunks that are being recycled.
            if (!IsBackgroundThreadWorking)
            {
                map.SaveDirtChunks();//整个地图的区块
            }
        }
        else
        {
            // Returning from an in-app purchase screen doesn't open the pause menu.
            if (MonoInstance<GameSceneController>.instance.uiInAppPurchase.gameObject.active)
            {
                return;
            }

            // On resume the game opens its pause state, so play doesn't continue at once.
            MonoInstance<GameSceneController>.instance.OnPause();
        }
    }

    public int GetSurvivedDays()
    {
        // Integer division drops the unfinished part of the current day.
        return timeTicks / MonoInstance<DayNightCycleController>.instance.totalTicksPerDay;
    }
}
