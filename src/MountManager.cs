/*
 * Tracks which mounts are tamed or bought, how much favorability each holds, and summons them into
 * the world. TamedEntityManager keeps a fixed array of TamedEntity slots, each with a
 * FeedController that digests food into favorability. Its UpdateTick decays favorability, advances
 * feeding and then refreshes uiMount. Slot indices also index GlobalData.mountUnlockArray, which
 * ResetUnlock reads back to restore unlocks. TamedEntityManagerInTutorial drops persistence,
 * analytics and summon checks and notifies the tutorial instead. TamedEntityModel animates a mount
 * preview inside a clamped area, driven by a weighted behaviour tree of the wander and idle nodes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using BehaviorTree;

/// <summary>
/// Digests a stack of one food item into favorability for a single TamedEntity, one item per full
/// digestion cycle.
/// </summary>
public class FeedController
{
    private const int MAX_PERCENTAGE = 100;
    public List<int> feedItemList;
    /// <summary>
    /// Item id being digested; -1 means nothing is being fed.
    /// </summary>
    public int currentFeedItem;
    public int currentFeedCount;
    /// <summary>
    /// Digestion progress of the current item, from 0 up to MAX_PERCENTAGE.
    /// </summary>
    public int feedPercentage;

    private TamedEntity feedingEntity;

    public FeedController(TamedEntity entity, List<int> itemList)
    {
        this.feedingEntity = entity;
        this.feedItemList = itemList;
        this.currentFeedItem = -1;
    }

    /// <summary>
    /// Advances digestion by the item's digestSpeed; for example, a digestSpeed of 25 finishes one
    /// item every 4 ticks and adds its summoningFavorInc, capped at the entity's maximum.
    /// </summary>
    public void UpdateTick()
    {
        if (this.currentFeedItem < 0)
        {
            // Keeps progress at zero while idle so a new item starts from the beginning.
            this.feedPercentage = 0;
            return;
        }

        ItemCommonProperty prop = Item.GetItemProperty(this.currentFeedItem);
        this.feedPercentage += prop.digestSpeed;
        if (this.feedPercentage >= MAX_PERCENTAGE)
        {
            // Progress restarts at zero rather than carrying over, so 90 + 25 = 115 loses the
            // extra 15.
            this.feedPercentage = 0;
            this.currentFeedCount--;
            this.feedingEntity.summoningFavorability += prop.summoningFavorInc;
            if (this.feedingEntity.summoningFavorability > this.feedingEntity.maxSummoningFavorability)
            {
                this.feedingEntity.summoningFavorability = this.feedingEntity.maxSummoningFavorability;
            }

            // Once the stack runs out, the controller returns to the idle -1 state.
            if (this.currentFeedCount == 0)
            {
                currentFeedItem = -1;
            }
        }
    }
}

/// <summary>
/// 可以被驯化的坐骑的相关数据
/// </summary>
[System.Serializable]
public class TamedEntity
{
    //是否解锁
    public bool isUnlocked;
    //金钱类型，对应MONEY TYPE
    public MoneyType moneyType;
    //解锁价格
    public int price;
    //对应Animal表格中的ID
    public int id;
    //亲密度，用于召唤
    public float summoningFavorability;
    //亲密度上限
    public int maxSummoningFavorability;
    //召唤所需的亲密度阈值
    public int summoningSucceedFavorability;
    //亲密度损失，每帧发生
    public float summoningFavorDec = 0.001f;
    //亲密度损失，随玩家离召唤生物的距离变化
    public float summoningFavorDecPerMeter = 0.001f;

    /// <summary>
    /// SetTamedEntity and TamedEntityManager.UpdateTick use this without a null check, so it must
    /// be assigned for every entry placed in the manager's array.
    /// </summary>
    public FeedController feedController;
    //当前的召唤生物，仅在放出游戏后才有数据
    public EntityLiving summonedEntity;
}

/// <summary>
/// Owns the tamable mount slots; a slot index is shared with GlobalData.mountUnlockArray, the
/// Flurry events and the UI, while entity ids match TamedEntity.id.
/// </summary>
public class TamedEntityManager
{
    /// <summary>
    /// Slot index of the mount Summon uses; -1 means none is selected.
    /// </summary>
    public int selectedEntity;
    public NewUITabMount uiMount;
    public TamedEntity[] entitiesCanBeTamed;

    public void Initialize()
    {
        // Creates eight empty slots; every lookup below skips null slots.
        this.entitiesCanBeTamed = new TamedEntity[8];
        this.selectedEntity = -1;
    }

    /// <summary>
    /// Looks up by entity id, not slot index, and counts only unlocked slots.
    /// </summary>
    public bool IsEntityTamed(int entityID)
    {
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            if (this.entitiesCanBeTamed[i] != null && this.entitiesCanBeTamed[i].isUnlocked && entitiesCanBeTamed[i].id == entityID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Taming in the field: unlocks the first slot whose id matches the target, keeps the live
    /// entity as its summoned instance, mirrors the unlock into GlobalData and reports it. A target
    /// with no matching slot is ignored.
    /// </summary>
    public virtual void AddTamedEntity(EntityLiving target)
    {
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            TamedEntity entity = this.entitiesCanBeTamed[i];
            if (entity != null && target.entityID == entity.id)
            {
                entity.isUnlocked = true;
                entity.summonedEntity = target;
                GlobalData.mountUnlockArray[i] = true;
                Platform.FlurryMountTame(i);
                // The first mount obtained becomes the selection, and the mount button appears
                // only if the playing UI is currently active.
                if (this.selectedEntity < 0)
                {
                    selectedEntity = i;
                    if (MonoInstance<GameSceneController>.instance.uiPlaying.gameObject.active == true)
                    {
                        MonoInstance<GameSceneController>.instance.uiPlaying.ShowMountButton();
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// 用金币购买某个坐骑时的更新
    /// </summary>
    public virtual void UnlockTamedEntity(int index)
    {
        // Unlike AddTamedEntity, this works by slot index, leaves summonedEntity unchanged and
        // does not show the mount button.
        if (index >= 0 && index < this.entitiesCanBeTamed.Length && this.entitiesCanBeTamed[index] != null)
        {
            this.entitiesCanBeTamed[index].isUnlocked = true;
            GlobalData.mountUnlockArray[index] = true;
            Platform.FlurryMountBuy(index);
            if (this.selectedEntity < 0)
            {
                selectedEntity = index;
            }
        }
    }

    /// <summary>
    /// 退出游戏后需要保存有关坐骑的信息
    /// 这是加载数据库中的坐骑数据
    /// </summary>
    public void SetTamedEntity(int entityID, float favorability, int feedItem, int feedCount, int feedPercentage)
    {
        // Restores only the first slot with a matching id and leaves the selection unchanged.
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            if (this.entitiesCanBeTamed[i] != null && this.entitiesCanBeTamed[i].id == entityID)
            {
                this.entitiesCanBeTamed[i].isUnlocked = true;
                this.entitiesCanBeTamed[i].summoningFavorability = favorability;
                this.entitiesCanBeTamed[i].feedController.currentFeedItem = feedItem;
                this.entitiesCanBeTamed[i].feedController.currentFeedCount = feedCount;
                this.entitiesCanBeTamed[i].feedController.feedPercentage = feedPercentage;
                break;
            }
        }
    }

    public void SetSelect(int index)
    {
        // Invalid, empty or locked slots are ignored, keeping the previous selection.
        if (index >= 0 && index < this.entitiesCanBeTamed.Length && this.entitiesCanBeTamed[index] != null && this.entitiesCanBeTamed[index].isUnlocked == true)
        {
            this.selectedEntity = index;
        }
    }

    /// <summary>
    /// Returns null for out-of-range, empty or locked slots, so callers must check the result.
    /// </summary>
    public FeedController GetFeedController(int index)
    {
        if (index < 0 || index >= this.entitiesCanBeTamed.Length || this.entitiesCanBeTamed[index] == null || this.entitiesCanBeTamed[index].isUnlocked == false)
        {
            return null;
        }

        return this.entitiesCanBeTamed[index].feedController;
    }

    /// <summary>
    /// Checks run in order: boss stage, skill permission, selection range, slot unlocked, then
    /// favorability; each failure except an empty or locked slot shows an error message. Summoning
    /// does not deduct favorability here.
    /// </summary>
    public virtual void Summon()
    {
        if (MonoInstance<World>.instance.isInBossStage == true)
        {
            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_summon_in_dungeon"]);
            return;
        }

        if (MonoInstance<World>.instance.player.skillManager.CanUseMount() == false)
        {
            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_no_mount_selected"]);
            return;
        }

        if (selectedEntity < 0 || selectedEntity >= entitiesCanBeTamed.Length)
        {
            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_no_mount_selected"]);
            return;
        }

        if (entitiesCanBeTamed[selectedEntity] == null || entitiesCanBeTamed[selectedEntity].isUnlocked == false)
        {
            return;
        }

        if (entitiesCanBeTamed[selectedEntity].summoningFavorability < entitiesCanBeTamed[selectedEntity].summoningSucceedFavorability)
        {
            MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage(GlobalStringManager.dict["error_lack_favor"]);
            return;
        }

        // The factory entry is used only for its animalType when a new animal has to be created.
        EntityLiving prefab = MonoInstance<EntityFactory>.instance.GetEntityByID(entitiesCanBeTamed[selectedEntity].id) as EntityLiving;
        if (prefab == null) return;

        Vector3 pos = MonoInstance<World>.instance.player.GetBackPositionForSummoning();

        // An existing tamed, active instance is moved behind the player instead of spawning a
        // duplicate.
        if (entitiesCanBeTamed[selectedEntity].summonedEntity != null
            && entitiesCanBeTamed[selectedEntity].summonedEntity.gameObject.active == true
            && entitiesCanBeTamed[selectedEntity].summonedEntity.isTamed == true)
        {
            prefab = entitiesCanBeTamed[selectedEntity].summonedEntity;

            prefab.Transport(pos);
        }
        else
        {
            prefab = MonoInstance<AnimalCreator>.instance.Create(new AnimalCreateRequest(prefab.animalType, pos, Quaternion.identity, 100, -1));
        }
        // Records whichever instance was used, so the next Summon can reuse it.
        entitiesCanBeTamed[selectedEntity].summonedEntity = prefab;
        prefab.isTamed = true;

        if (prefab.saddle != null) prefab.saddle.enabled = true;

    }

    /// <summary>
    /// Checks only the first slot with a matching id; unknown ids and locked mounts both return
    /// false.
    /// </summary>
    public bool IsFavorabilityEnough(int entityID)
    {
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            if (this.entitiesCanBeTamed[i] != null && this.entitiesCanBeTamed[i].id == entityID)
            {
                if (entitiesCanBeTamed[i].isUnlocked == false)
                {
                    return false;
                }
                else
                {
                    if (entitiesCanBeTamed[i].summoningFavorability >= entitiesCanBeTamed[i].summoningSucceedFavorability)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 随玩家的移动减少亲密度
    /// </summary>
    public void DecreaseFavorability(int entityID, float distance)
    {
        // Decay scales with distance; for example, 50 metres at the default 0.001 per metre
        // removes 0.05, and the result never drops below 0.
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            if (this.entitiesCanBeTamed[i] != null && this.entitiesCanBeTamed[i].id == entityID)
            {
                this.entitiesCanBeTamed[i].summoningFavorability -= distance * this.entitiesCanBeTamed[i].summoningFavorDecPerMeter;
                if (this.entitiesCanBeTamed[i].summoningFavorability < 0)
                {
                    this.entitiesCanBeTamed[i].summoningFavorability = 0 ;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns favorability as a fraction of the maximum, for example 30 / 60 = 0.5. Invalid or
    /// locked slots give 0; because the division is in float, a zero maximum gives Infinity or NaN
    /// rather than an exception.
    /// </summary>
    public float GetSummoningFavorabilityRatio(int index)
    {
        if (index < 0 || index >= entitiesCanBeTamed.Length)
        {
            return 0;
        }

        if (this.entitiesCanBeTamed[index] == null || this.entitiesCanBeTamed[index].isUnlocked == false)
        {
            return 0;
        }

        return this.entitiesCanBeTamed[index].summoningFavorability / this.entitiesCanBeTamed[index].maxSummoningFavorability;
    }

    /// <summary>
    /// Links a live entity to the first slot with its id; the entity must not be null.
    /// </summary>
    public void SetSummonedEntity(EntityLiving entity)
    {
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            if (this.entitiesCanBeTamed[i] != null && this.entitiesCanBeTamed[i].id == entity.entityID)
            {
                this.entitiesCanBeTamed[i].summonedEntity = entity;
                break;
            }
        }
    }

    /// <summary>
    /// Runs once per tick; at the default summoningFavorDec of 0.001, 1000 ticks cost one point per
    /// unlocked mount.
    /// </summary>
    public void UpdateTick()
    {
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            if (this.entitiesCanBeTamed[i] != null && this.entitiesCanBeTamed[i].isUnlocked == true)
            {
                this.entitiesCanBeTamed[i].summoningFavorability -= this.entitiesCanBeTamed[i].summoningFavorDec;
                if (this.entitiesCanBeTamed[i].summoningFavorability < 0)
                {
                    this.entitiesCanBeTamed[i].summoningFavorability = 0;
                }

                // Feeding runs after the decay and clamp, so food gained this tick is capped
                // against the maximum only inside FeedController.
                this.entitiesCanBeTamed[i].feedController.UpdateTick();
            }
        }

        // uiMount must be assigned before the first tick.
        uiMount.RefreshFeed();
    }


    /// <summary>
    /// 死亡/打关卡回到子城时更新数据库
    /// </summary>
    public virtual void ResetUnlock()
    {
        // Only sets unlocks from GlobalData and never locks a slot again.
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            if (this.entitiesCanBeTamed[i] != null && GlobalData.mountUnlockArray[i] == true)
            {
                this.entitiesCanBeTamed[i].isUnlocked = true;

            }
        }
    }
}

/// <summary>
/// Tutorial variant that keeps no state in GlobalData, sends no analytics and summons without the
/// usual checks.
/// </summary>
public class TamedEntityManagerInTutorial : TamedEntityManager
{
    /// <summary>
    /// Fixed world positions; Summon sorts them by distance to the player and uses one of them.
    /// </summary>
    private Vector3[] posList = new Vector3[13] { new Vector3(52, 33, 50), 
                                                                new Vector3(45, 33, 57),
                                                                new Vector3(51, 33, 69),
                                                                new Vector3(58, 33, 78),
                                                                new Vector3(66, 33, 73),
                                                                new Vector3(75, 33, 50),
                                                                new Vector3(52, 33, 68),
                                                                new Vector3(79, 33, 61),
                                                                new Vector3(61, 33, 70),
                                                                new Vector3(61, 33, 65),
                                                                new Vector3(65, 33, 59),
                                                                new Vector3(69, 33, 48),
                                                                new Vector3(78, 33, 47)
        };

    /// <summary>
    /// Same as the base version, minus the GlobalData mirror, the Flurry event and the mount
    /// button.
    /// </summary>
    public override void AddTamedEntity(EntityLiving target)
    {
        for (int i = 0; i < this.entitiesCanBeTamed.Length; i++)
        {
            TamedEntity entity = this.entitiesCanBeTamed[i];
            if (entity != null && target.entityID == entity.id)
            {
                entity.isUnlocked = true;
                entity.summonedEntity = target;

                if (this.selectedEntity < 0)
                {
                    selectedEntity = i;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Unlocks the slot without changing the selection.
    /// </summary>
    public override void UnlockTamedEntity(int index)
    {
        if (index >= 0 && index < this.entitiesCanBeTamed.Length && this.entitiesCanBeTamed[index] != null)
        {
            this.entitiesCanBeTamed[index].isUnlocked = true;
        }
    }

    /// <summary>
    /// Left empty so tutorial unlocks are not pulled from GlobalData.
    /// </summary>
    public override void ResetUnlock()
    {

    }


    /// <summary>
    /// Skips every check of the base version, so selectedEntity must already index a non-null slot
    /// or the first line throws.
    /// </summary>
    public override void Summon()
    {
        EntityLiving prefab = MonoInstance<EntityFactory>.instance.GetEntityByID(entitiesCanBeTamed[selectedEntity].id) as EntityLiving;
        if (prefab == null) return;

        // Sorts the shared array in place by ascending distance, so index 2 is the third-nearest
        // point to the player.
        System.Array.Sort(posList, CompareDistanceToPlayer);
        Vector3 pos = posList[2];

        if (entitiesCanBeTamed[selectedEntity].summonedEntity != null
            && entitiesCanBeTamed[selectedEntity].summonedEntity.gameObject.active == true
            && entitiesCanBeTamed[selectedEntity].summonedEntity.isTamed == true)
        {
            prefab = entitiesCanBeTamed[selectedEntity].summonedEntity;

            prefab.Transport(pos);
        }
        else
        {
            prefab = MonoInstance<AnimalCreator>.instance.Create(new AnimalCreateRequest(prefab.animalType, pos, Quaternion.identity, 100, -1));
        }
        entitiesCanBeTamed[selectedEntity].summonedEntity = prefab;
        prefab.isTamed = true;

        if (prefab.saddle != null) prefab.saddle.enabled = true;

        //清除寻路
        prefab.StopAllAction(true);

        //通知guide
        MonoInstance<TutorialManager>.instance.entitySummoned = entitiesCanBeTamed[selectedEntity].summonedEntity;
        MonoInstance<TutorialManager>.instance.IsSummoned = true;
    }


    /// <summary>
    /// Orders points by distance to the player's current position, nearest first.
    /// </summary>
    private int CompareDistanceToPlayer(Vector3 a, Vector3 b)
    {
        return Vector3.Distance(a, MonoInstance<World>.instance.player.pos).CompareTo(Vector3.Distance(b, MonoInstance<World>.instance.player.pos));
    }

}

/// <summary>
/// Preview model of a mount in the mount UI: locked mounts use shadowed materials and stay still,
/// while unlocked ones wander inside a small local box.
/// </summary>
public class TamedEntityModel : MonoBehaviour
{
    public MeshRenderer[] bodyRenderer;
    public MeshRenderer saddleRenderer;
    public Material normalMaterial;
    public Material shadowedMaterial;
    public Material normalSaddleMaterial;
    public Material shadowedSaddleMaterial;

    public bool hasEatAnimation = false;
    /// <summary>
    /// Duration range, in seconds, for the eat behaviour; it is read in Awake only when
    /// hasEatAnimation is set.
    /// </summary>
    public Vector2 eatTimeInternal;

    /// <summary>
    /// Movement multiplier; the idle behaviour sets it to 0 and wander sets it to 1.
    /// </summary>
    public float speed = 1;
    /// <summary>
    /// Per-axis scale of the preview's movement: x for sideways, y for the local z axis.
    /// </summary>
    public Vector2 velocity = new Vector2(0.3f, 0.1f);

    public EntityLivingAnimationController animationController;

    private Transform entityTr;

    //是否已解锁
    private bool isUnlocked = false;

    public Renderer shadowRenderer;

    private BevNode bevRoot;
    private MountBevInputData bevInputData;

    /// <summary>
    /// Applies the unlocked look and lets Update start animating.
    /// </summary>
    public void SetNormal()
    {
        foreach (MeshRenderer renderer in this.bodyRenderer)
        {
            renderer.sharedMaterial = normalMaterial;
        }
        this.saddleRenderer.sharedMaterial = normalSaddleMaterial;
        this.isUnlocked = true;
    }

    /// <summary>
    /// Applies the locked look; Update then stops moving the model.
    /// </summary>
    public void SetShadowed()
    {
        foreach (MeshRenderer renderer in this.bodyRenderer)
        {
            renderer.sharedMaterial = shadowedMaterial;
        }
        this.saddleRenderer.sharedMaterial = shadowedSaddleMaterial;
        this.isUnlocked = false;
    }

    public void Show()
    {
        this.gameObject.SetActiveRecursively(true);
        // The walk animation starts only when the map is shown at a size above 0.
        if (GlobalData.mapSizeLevel > 0)
        {
            this.animation.Play("walk");
        }
    }

    public void Hide()
    {
        this.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Builds the behaviour tree: wander is added with weight 9 and a 6 to 9 second range, idle
    /// with weight 3 and 2 to 4 seconds, and eat with weight 1 when available. hasEatAnimation must
    /// be set before Awake.
    /// </summary>
    private void Awake()
    {
        BevNodeWeightedRandomSelector root = new BevNodeWeightedRandomSelector(null);
        this.bevRoot = root;

        BevNode wander = new MountAnimalBehavior_Wander(root, new Vector2(6, 9));
        root.AddChildNode(wander, 9);

        BevNode idle = new MountAnimalBehavior_Idle(root, new Vector2(2, 4));
        root.AddChildNode(idle, 3);

        if (this.hasEatAnimation == true)
        {
            BevNode eat = new MountAnimalBehavior_Idle(root, eatTimeInternal, MountAnimalBehavior_Idle.IdleAnimationType.Eat);
            root.AddChildNode(eat, 1);
        }

        // Every node receives this same input object, which points back at this model.
        this.bevInputData = new MountBevInputData();
        this.bevInputData.entity = this;

    }

    private void Start()
    {
        this.entityTr = transform;

        //如果放在小圆图上，行为保持待机，关闭影子
        if (GlobalData.mapSizeLevel == 0)
        {
            this.shadowRenderer.enabled = false;
            this.saddleRenderer.enabled = false;
        }
    }

    private void Update()
    {
        //如果还未解锁，或者是放在小圆图上
        if (this.isUnlocked == false || GlobalData.mapSizeLevel == 0) return;

        // Ticks the tree only after a successful evaluation.
        if (this.bevRoot.Evaluate(this.bevInputData))
            this.bevRoot.Tick(this.bevInputData, null);


        //模拟实际的速度
        float tempAngles = entityTr.localEulerAngles.y;
        Vector3 newPos = entityTr.localPosition;
        // Moves along the current heading: with y at 90°, speed 1, deltaTime 0.02 and velocity.x
        // 0.3, x grows by 0.006 per frame.
        newPos.x += Mathf.Sin(tempAngles * Mathf.Deg2Rad) * speed * Time.deltaTime * velocity.x;
        newPos.z += Mathf.Cos(tempAngles * Mathf.Deg2Rad) * speed * Time.deltaTime * velocity.y;

        //限制一个活动范围，防止走出去
        newPos.x = Mathf.Clamp(newPos.x, -2, 2);
        // Keeps the model on its local ground plane.
        newPos.y = 0;
        newPos.z = Mathf.Clamp(newPos.z, -1, 1.5f);

        entityTr.localPosition = newPos;
        
    }

}

/// <summary>
/// Passes the preview model to the behaviour nodes.
/// </summary>
[Serializable]
public class MountBevInputData
{
    public TamedEntityModel entity;
}

/// <summary>
/// Behaviour node that keeps the input data given at construction.
/// </summary>
public class MountAnimalBehaviorBase : BevNodeTerminal
{
    protected MountBevInputData bevInputData;

    public MountAnimalBehaviorBase(BevNode _o_ParentNode, MountBevInputData _bevInputData)
        : base(_o_ParentNode)
    {
        this.bevInputData = _bevInputData;
    }
}

public class MountAnimalBehavior_Idle : BevNodeTerminal
{
    public enum IdleAnimationType
    {
        Idle = 0, 
        Eat = 1, 
    }

    private Vector2 idleTimeRange;
    private float idleTime;
    private float timeFlag;

    private IdleAnimationType idleAnimationType;

    public MountAnimalBehavior_Idle(BevNode _o_ParentNode, Vector2 _idleTimeRange, IdleAnimationType idleAnimationType = IdleAnimationType.Idle)
        : base(_o_ParentNode)
    {
        this.idleTimeRange = _idleTimeRange;
        this.idleAnimationType = idleAnimationType;
    }

    /// <summary>
    /// Starts an idle or eat pause of random length within the range and sets speed to 0 so Update
    /// stops translating the model.
    /// </summary>
    protected override void _DoEnter(object input)
    {
        MountBevInputData _bevInputData = (MountBevInputData)input;
        // A null input skips setup; an input of another type makes the cast throw.
        if (null == _bevInputData)
            return;

        if (this.idleAnimationType == IdleAnimationType.Idle)
        {
            _bevInputData.entity.animationController.PlayAnimIdle();
        }
        else if (this.idleAnimationType == IdleAnimationType.Eat)
        {
            _bevInputData.entity.animationController.PlayAnimEat();
        }

        this.idleTime = UnityEngine.Random.Range(this.idleTimeRange.x, this.idleTimeRange.y);
        this.timeFlag = 0;
        _bevInputData.entity.speed = 0;
    }

    /// <summary>
    /// Counts frame time and finishes once it passes the chosen duration.
    /// </summary>
    protected override BevRunningStatus _DoExecute(object input, object output)
    {
        this.timeFlag += Time.deltaTime;

        if (this.timeFlag > idleTime)
        {
            return BevRunningStatus.k_BRS_Finish;
        }

        return BevRunningStatus.k_BRS_Executing;
    }

    /// <summary>
    /// Always eligible, so the selector can pick this node at any time.
    /// </summary>
    protected override bool _DoEvaluate(object input)
    {
        return true;
    }
}

/// <summary>
/// Walks the preview model in a direction biased back toward the centre of its box for a random
/// time.
/// </summary>
public class MountAnimalBehavior_Wander : BevNodeTerminal
{
    private Vector2 wanderTimeRange;
    private float wanderTime;
    private float timeFlag;
    private float targetAngles;

    public MountAnimalBehavior_Wander(BevNode _o_ParentNode, Vector2 _wanderTimeRange)
        : base(_o_ParentNode)
    {
        this.wanderTimeRange = _wanderTimeRange;
    }

    /// <summary>
    /// Plays the walk animation, picks a duration and a heading, and sets speed to 1.
    /// </summary>
    protected override void _DoEnter(object input)
    {
        MountBevInputData _bevInputData = (MountBevInputData)input;
        if (null == _bevInputData)
            return;

        _bevInputData.entity.animationController.PlayAnimWalk();

        this.wanderTime = UnityEngine.Random.Range(this.wanderTimeRange.x, this.wanderTimeRange.y);
        this.timeFlag = 0;

        //根据当前在可视范围内的位置，修正移动的方向
        float percentageX = (_bevInputData.entity.transform.localPosition.x / 2 + 1) * 0.5f;
        float percentageY = (_bevInputData.entity.transform.localPosition.z / 1 + 1) * 0.5f;

        // Near one edge the direction component points back inward: at x = 2, t is 1, so dirX lies
        // between -1 and 0 and the model heads toward negative x.
        float dirX = Mathf.Lerp(UnityEngine.Random.Range(1.0f, 0), UnityEngine.Random.Range(0, -1.0f), percentageX);
        float dirY = Mathf.Lerp(UnityEngine.Random.Range(1.0f, 0), UnityEngine.Random.Range(0, -1.0f), percentageY);

        // Vector2.Angle is unsigned, so the sign comes from dirX; for example, the direction (-1,
        // 0) gives 90, then -90, then 270, and Update's sine turns that heading into movement
        // toward negative x.
        this.targetAngles = Vector2.Angle(new Vector2(dirX, dirY), Vector2.up);
        if (dirX < 0)
        {
            this.targetAngles = -this.targetAngles;
        }
        this.targetAngles %= 360;
        if (this.targetAngles < 0)
        {
            this.targetAngles += 360;
        }

        _bevInputData.entity.speed = 1;
    }

    /// <summary>
    /// Turns smoothly toward the target heading, with LerpAngle taking the shorter way round, and
    /// finishes after the chosen time; a null input finishes at once.
    /// </summary>
    protected override BevRunningStatus _DoExecute(object input, object output)
    {
        MountBevInputData _bevInputData = (MountBevInputData)input;
        if (null == _bevInputData)
        {
            return BevRunningStatus.k_BRS_Finish;
        }

        float deltaTime = Time.deltaTime;

        TamedEntityModel model = _bevInputData.entity;
        Vector3 newAngles = model.transform.localEulerAngles;
        newAngles.y = Mathf.LerpAngle(newAngles.y, this.targetAngles, deltaTime * 2);
        model.transform.localEulerAngles = newAngles;

        this.timeFlag += deltaTime;
        if (this.timeFlag > wanderTime)
        {
            return BevRunningStatus.k_BRS_Finish;
        }

        return BevRunningStatus.k_BRS_Executing;
    }

    /// <summary>
    /// Always eligible for selection.
    /// </summary>
    protected override bool _DoEvaluate(object input)
    {
        return true;
    }

}
