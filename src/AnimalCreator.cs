/// <summary>
/// Keeps a pool of animal entities for each type: Create reuses a stored instance or instantiates
/// the type's prefab, and Recycle deactivates an entity and moves it back to storage. Other code
/// queues work through AddCreateRequest and AddRecycleRequest, each under its own queue's lock, and
/// Update drains both queues, recycles first and creates second. Caps come from maxCountList, and
/// the counts include create requests that are still queued. Chunk spawning picks ground positions
/// above solid terrain and enqueues requests instead of creating entities directly.
/// </summary>
public class AnimalCreator : MonoInstance<AnimalCreator> {
    /// <summary>
    /// Sizes both entity tables, and matches the 19 entries of maxCountList; (int)AnimalType
    /// indexes all three, so it must be below this value.
    /// </summary>
    public const int ANIMAL_COUNT = 19;
    public const float distanceXZToRecycle = 128f;
    public PrefabListFacade prefabListFacade;
    private System.Collections.Generic.Queue<AnimalCreateRequest> createRequest;
    private System.Collections.Generic.Queue<EntityLiving> recycleRequest;
    private System.Random animalRG;
    /// <summary>
    /// Index is (int)AnimalType: storedEntityTable holds deactivated instances ready for reuse, and
    /// usingEntityTable holds the active ones.
    /// </summary>
    public System.Collections.Generic.List<EntityLiving>[] storedEntityTable = new System.Collections.Generic.List<EntityLiving>[ANIMAL_COUNT];
    public System.Collections.Generic.List<EntityLiving>[] usingEntityTable = new System.Collections.Generic.List<EntityLiving>[ANIMAL_COUNT];
    /// <summary>
    /// Per-type caps, indexed by (int)AnimalType and read by GetMaxCount. IncreaseMaxCountByMapSize
    /// scales them in place.
    /// </summary>
    public int[] maxCountList =  new int[] 
{
    7,
    2,
    2,
    1,
    7,
    2,
    7,
    1,
    5,
    7,
    1,
    1,
    1,
    1,
    4,
    4,
    7,
    7,
    1
};

    private int maxAnimalCount = 2;
    public UnityEngine.Vector2 createRange = new UnityEngine.Vector2(16f, 32f);
    public AnimalCreator() {
    }
    /// <summary>
    /// Every slot of both tables gets an empty list here; Create, Recycle and the count methods
    /// index these lists without null checks.
    /// </summary>
    private void Awake() {
        base.Awake();
        for (int i = 0; (i < usingEntityTable.Length); i++) {
            usingEntityTable[i] = new System.Collections.Generic.List<EntityLiving>();
            storedEntityTable[i] = new System.Collections.Generic.List<EntityLiving>();
        }
        createRequest = new System.Collections.Generic.Queue<AnimalCreateRequest>();
        recycleRequest = new System.Collections.Generic.Queue<EntityLiving>();
        // Seeded from the millisecond part of the current time, which allows only 1000 different
        // seeds. The only user is SpawnRandomAnimalsOnChunkLoaded.
        animalRG = new System.Random(System.DateTime.Now.Millisecond);
    }
    /// <summary>
    /// Level 1 doubles the caps, level 2 quadruples them, and any other level leaves them as they
    /// are. Because the values are multiplied in place, each call compounds: calling twice with
    /// level 2 turns 7 into 112.
    /// </summary>
    public void IncreaseMaxCountByMapSize(int mapSizeLevel ) {
        int multiplier = 0;
        switch (mapSizeLevel) {
        case 1: {
            multiplier = 2;
            break;
        }
        case 2: {
            multiplier = 4;
            break;
        }
        default: {
            multiplier = 1;
            break;
        }
        }
        for (int i = 0; (i < maxCountList.Length); i++) {
            maxCountList[i] *= multiplier;
        }
        maxAnimalCount *= multiplier;
    }
    /// <summary>
    /// Recycling runs before creation, so entities freed this frame are already in the stored lists
    /// when queued creates of the same type look for one to reuse.
    /// </summary>
    private void Update() {
        lock (recycleRequest)
        {
            while (recycleRequest.Count > 0) {
                Recycle(recycleRequest.Dequeue());
            }
        }
        lock (createRequest)
        {
            while (createRequest.Count > 0) {
                Create(createRequest.Dequeue());
            }
        }
    }
    public void AddCreateRequest(AnimalCreateRequest request ) {
        lock (createRequest)
        {
            createRequest.Enqueue(request);
        }
    }
    public void AddRecycleRequest(EntityLiving entity ) {
        lock (recycleRequest)
        {
            recycleRequest.Enqueue(entity);
        }
    }
    /// <summary>
    /// Takes the first stored instance of the type, or instantiates the prefab at that index and
    /// parents it under this object. Only new instances get animalType assigned, because pooled
    /// ones keep theirs. SpawnBoss calls this directly and so bypasses the queue.
    /// </summary>
    public EntityLiving Create(AnimalCreateRequest request ) {
        int typeIndex = ((int)(request.animalType));
        EntityLiving entity = null;
        System.Collections.Generic.List<EntityLiving> usingList = usingEntityTable[typeIndex];
        System.Collections.Generic.List<EntityLiving> storedList = storedEntityTable[typeIndex];
        if (storedList.Count == 0) {
            UnityEngine.GameObject instance = prefabListFacade.Instantiate(typeIndex);
            instance.transform.parent = transform;
            entity = instance.GetComponent<EntityLiving>();
            entity.animalType = request.animalType;
        }
        else {
            entity = storedList[0];
            storedList.RemoveAt(0);
        }
        if (request.checkAxis) {
            // This changes the request itself: centerAxis becomes the difference from the world's
            // centerAxis, and only x and z of the position are shifted.
            request.centerAxis -= MonoInstance<World>.instance.centerAxis;
            request.position = new UnityEngine.Vector3((request.position.x + request.centerAxis.x), request.position.y, (request.position.z + request.centerAxis.z));
        }
        entity.pos = request.position;
        entity.transform.rotation = request.rotation;
        // Reset runs first, and health, tick, buff and taming from the request are applied on top
        // of it.
        entity.Reset();
        entity.SetHealth(request.health);
        entity.lastTimeTick = request.lastTimeTick;
        if (request.buffType != BuffType.None) {
            entity.buffController.Reset(request.buffType, request.buffLevel, request.buffPassedTime);
        }
        if (request.setTamingFlag) {
            entity.SetTamingState(request.favorability, request.probability);
        }
        entity.gameObject.SetActiveRecursively(true);
        usingList.Add(entity);
        return entity;
    }
    /// <summary>
    /// Deactivates the entity, clears its buff effects and moves it from the using list to the
    /// stored list of its type.
    /// </summary>
    public void Recycle(EntityLiving entity ) {
        int typeIndex = ((int)(entity.animalType));
        System.Collections.Generic.List<EntityLiving> usingList = usingEntityTable[typeIndex];
        System.Collections.Generic.List<EntityLiving> storedList = storedEntityTable[typeIndex];
        entity.gameObject.SetActiveRecursively(false);
        entity.buffController.ResetAllEffect();
        usingList.Remove(entity);
        storedList.Add(entity);
    }
    /// <summary>
    /// Counts queued create requests for all types plus every active entity.
    /// </summary>
    public int GetCurrentAnimalCount() {
        int count = createRequest.Count;
        for (int i = 0; (i < usingEntityTable.Length); i++) {
            count += usingEntityTable[i].Count;
        }
        return count;
    }
    public int GetMaxAnimalCount() {
        return maxAnimalCount;
    }
    /// <summary>
    /// Queued requests of this type are counted as well. A spawn pass therefore sees the requests
    /// it has already made, even though they are only created in the next Update.
    /// </summary>
    public int GetCurrentCount(AnimalType type ) {
        int count = usingEntityTable[((int)(type))].Count;
        lock (createRequest)
        {
            foreach (AnimalCreateRequest request in createRequest) {
                if (request.animalType == type) {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// In the boss stage the cap is divided with integer division: by 2 at map level 1 and by 3 at
    /// level 2. For example, an entry of 7 at level 2 gives 2, and an entry of 1 gives 0, so no
    /// animal of that type spawns.
    /// </summary>
    public int GetMaxCount(AnimalType type ) {
        int divisor = 1;
        if (GlobalData.mapSizeLevel == 1) {
            divisor = 2;
        }
        else if (GlobalData.mapSizeLevel == 2) {
            divisor = 3;
        }
        if (MonoInstance<World>.instance.isInBossStage) {
            return (maxCountList[((int)(type))] / divisor);
        }
        return maxCountList[((int)(type))];
    }
    /// <summary>
    /// For each animal entry in the biome: skip it if the type is at its cap, roll Next(1000)
    /// against probabilityPermillage (250 means 25%), pick a group center inside the chunk, and
    /// queue between minGroupCount and maxGroupCount members.
    /// </summary>
    public void SpawnAnimalsOnChunkLoaded(Map map , System.Random random , Biome biome , int worldX , int worldZ ) {
        System.Collections.Generic.List<EntityGroupEntry> spawnList = biome.GetSpawnListByType(EntityLivingType.Animal);
        for (int i = 0; (i < spawnList.Count); i++) {
            EntityLiving template = MonoInstance<EntityFactory>.instance.GetEntityByID(spawnList[i].entityID) as EntityLiving;
            if ((GetCurrentCount(template.animalType) >= GetMaxCount(template.animalType))) {
                continue;
            }
            if (random.Next(1000) >= spawnList[i].probabilityPermillage) {
                continue;
            }
            int groupX = (worldX + random.Next(Chunk.SIZE_X) + 8);
            int groupZ = (worldZ + random.Next(Chunk.SIZE_Z) + 8);
            // Next's upper bound is exclusive, so the +1 makes maxGroupCount reachable.
            for (int j = random.Next(spawnList[i].minGroupCount, (spawnList[i].maxGroupCount + 1)); (j > 0); j--) {
                // Each member is offset from the group center by -3 to +3 on each axis, and
                // offsets near 0 come up more often.
                int spawnX = (groupX + (random.Next(4) - random.Next(4)));
                int spawnZ = (groupZ + (random.Next(4) - random.Next(4)));
                // Starts one block above the map height and climbs past liquid or colliding
                // blocks. The member is dropped if it reaches Chunk.SIZE_Y or finds a null block.
                int spawnY = (map.GetHeight(spawnX, spawnZ) + 1);
                bool blocked = false;
                while (true) {
                    if (spawnY == Chunk.SIZE_Y) {
                        blocked = true;
                        break;
                    }
                    Block block = map.GetBlock(spawnX, spawnY, spawnZ);
                    if (block == null) {
                        blocked = true;
                        break;
                    }
                    if (block.IsLiquid() || block.IsCollideWithEntity()) {
                        spawnY++;
                        continue;
                    }
                    break;
                }
                if ((spawnY == Chunk.SIZE_Y || blocked)) {
                    continue;
                }
                // Converts to coordinates relative to the world's centerAxis and adds a random
                // fraction from 0.00 to 0.99 on x and z.
                spawnX -= MonoInstance<World>.instance.centerAxis.x;
                spawnZ -= MonoInstance<World>.instance.centerAxis.z;
                UnityEngine.Vector3 spawnPosition = new UnityEngine.Vector3((spawnX + (random.Next(100) / 100f)), spawnY, (spawnZ + (random.Next(100) / 100f)));
                // The cap is checked once per entry and not per member, so a group can push the
                // count above GetMaxCount.
                AddCreateRequest(new AnimalCreateRequest(template.animalType, spawnPosition, UnityEngine.Quaternion.identity, template.maxHealth, template.lastTimeTick));
            }
        }
    }
    /// <summary>
    /// Spawns only while the world is loaded, and then only when Next(10) returns 0, a 1 in 10
    /// chance per chunk.
    /// </summary>
    public void SpawnRandomAnimalsOnChunkLoaded(Chunk chunk ) {
        if (!(MonoInstance<World>.instance.isLoaded) || animalRG.Next(10) != 0) {
            return;
        }
        chunk.SpawnAnimal();
    }
    /// <summary>
    /// Counts active entities only, whereas GetCurrentAnimalCount also adds queued requests.
    /// </summary>
    public int TotalCreatedEntity {
        get {
            int total = 0;
            for (int i = 0; (i < usingEntityTable.Length); i++) {
                total += usingEntityTable[i].Count;
            }
            return total;
        }
    }
    /// <summary>
    /// Deactivates every entity that is not riding and moves it to storage, without the buff reset
    /// that Recycle does. Riding entities stay in the using list.
    /// </summary>
    public void RecycleAllUnused() {
        for (int i = 0; (i < ANIMAL_COUNT); i++) {
            bool hasRiding = false;
            for (int j = 0; (j < usingEntityTable[i].Count); j++) {
                if (!(usingEntityTable[i][j].isRiding)) {
                    usingEntityTable[i][j].gameObject.SetActiveRecursively(false);
                    storedEntityTable[i].Add(usingEntityTable[i][j]);
                }
                else {
                    hasRiding = true;
                }
            }
            // When nothing of this type is riding, clearing the list removes all entries at once.
            // Otherwise the entries that are not riding are collected first and removed
            // afterwards, so the indexing loop never runs over a list that is shrinking.
            if (!(hasRiding)) {
                usingEntityTable[i].Clear();
                continue;
            }
            System.Collections.Generic.List<EntityLiving> toRemove = new System.Collections.Generic.List<EntityLiving>();
            for (int k = 0; (k < usingEntityTable[i].Count); k++) {
                if (!(usingEntityTable[i][k].isRiding)) {
                    toRemove.Add(usingEntityTable[i][k]);
                }
            }
            for (int l = 0; (l < toRemove.Count); l++) {
                usingEntityTable[i].Remove(toRemove[l]);
            }
        }
    }
    /// <summary>
    /// Creates the boss immediately, without the queue or the caps. If the prefab is not an
    /// EntityBoss, the as cast yields null and the next line throws.
    /// </summary>
    public EntityBoss SpawnBoss(int entityID , UnityEngine.Vector3 position , System.Collections.Generic.List<DropoutUnion> dropoutItems , float healthRadio , float damageRadio , float defenseRadio ) {
        EntityLiving template = MonoInstance<EntityFactory>.instance.GetEntityByID(entityID) as EntityLiving;
        EntityBoss boss = Create(new AnimalCreateRequest(template.animalType, position, UnityEngine.Quaternion.identity, template.maxHealth, template.lastTimeTick)) as EntityBoss;
        boss.dropoutItems = dropoutItems;
        boss.ResetByRadio(healthRadio, damageRadio, defenseRadio);
        return boss;
    }
    /// <summary>
    /// Returns the first active entity of the template's type, which may be any instance of that
    /// type, or null when none is active.
    /// </summary>
    public EntityLiving GetTargetEntity(int entityID ) {
        EntityLiving template = MonoInstance<EntityFactory>.instance.GetEntityByID(entityID) as EntityLiving;
        int typeIndex = ((int)(template.animalType));
        if (usingEntityTable[typeIndex].Count > 0) {
            return usingEntityTable[typeIndex][0];
        }
        return null;
    }
}
