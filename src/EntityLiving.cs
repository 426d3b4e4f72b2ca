#define ENABLE_AI
using UnityEngine;
using System.Collections.Generic;

public class EntityLiving : Entity
{
	#region public
	public int livingID;
	public AnimalType animalType;

	public bool isDarkMonster;
	protected float health;
	public int maxHealth = 3;
	public float damage;
	public float defense;
	public float rotateSpeed;

	public float fallDamageReduceRatio = 0.9f;

    public float disappearTime = 2;

    private const float MAX_ARMOR_VALUE = 25.0f;

    #region bevTree

	public BehaviorTree.BevNode bevRoot;
	public BevInputData bevInputData;

	#endregion

	#region entity meshes

	public Material extraMaterial;
	public MeshRenderer[] extraRenderers;
	
	#endregion

	#region effect

	public SimpleEffectType fireType;

	public Transform firePos;

	#endregion

	#region audio

	public AudioClip idleAudio;
	public AudioClip hitAudio;
	public AudioClip attackAudio;
	public AudioClip deathAudio;

	#endregion

	#region saddle

	public Renderer saddle;
	
	#endregion

	#region particle

	public Transform particleSpawnPos;

	#endregion

	#region animation

	public EntityLivingAnimationController animationController;

	#endregion

	#region tamed data

	public bool isRidable = false;

	public bool isRiding = false;

	public bool isTamed = false;
	public int feedItemID;
	public int tamingSucceedFavorability;
	public int maxTamingFavorability;
	public float tamingFavorabilityReduceSpeed;
	protected float tamingFavorability;
	protected float lastFeedTime;
	public float feedTimeInterval;
	public int initTamingProbability;
	public int tamingProbabilityInc;
	protected int currentTamingProbability;

	#region riding data

	public float ridingSpeedForward;
	public float ridingSpeedBack;
	public float ridingSpeedHorizontal;
	public float ridingJumpSpeed;

	#endregion

	#endregion

	public int exp;
	public List<DropoutUnion> dropoutItems;
	
	public float hitTime;
	public float cooltime;
	public float attackDuration;

	public int maxHatred;
	public int hatred;
	public int hatredDecreasePerSecond;
	private Regulator hatredRegulator;
	public int lastTimeTick;

	public int rage;
	public int maxRage;

	#endregion

	#region buff data
	public EntityLivingBuffController buffController;
	public Color frozenColor;
	#endregion

	private float lastDismountTime;
	private float lastDamageTime;
	private const float DAMAGE_COOL_TIME = 1f;
	private const float MAX_DISTANCE_FOR_RECYCLE = 48.0f;
    protected Material clonedExtraMaterial;

	private bool isTutorialStop;

	protected override void AwakeInternal()
	{
        base.AwakeInternal();

        if (extraMaterial != null)
        {
            clonedExtraMaterial = Instantiate(extraMaterial) as Material;
            foreach (var renderer in extraRenderers)
            {
                renderer.material = clonedExtraMaterial;
            }
        }

		health = maxHealth;

		lastDismountTime = -100;

		buffController = new EntityLivingBuffController(this);
		buffController.frozenColor = frozenColor;

		hatredRegulator = new Regulator(1);
	}

	protected override void StartInternal()
	{
		base.StartInternal();

        canAutoSwing = true;

		bevInputData.entity = this;
		bevInputData.entityPlayer = World.instance.player;
		CreateBevTree();
	}

	private void CreateBevTree()
	{
		bevRoot = new BehaviorTree.BevNodePrioritySelector(null);

		BehaviorTree.BevNode dieNode = new AnimalBehavior_Die(bevRoot);
		bevRoot.AddChildNode(dieNode);

        if (animalType != AnimalType.dragon)
        {
            bevRoot.AddChildNode(new AnimalBehavior_Sleep(bevRoot));
        }

		AddExtraBevTreeNode();
	}

	protected virtual void AddExtraBevTreeNode()
	{

	}

    public override void Reset()
    {
        base.Reset();

        if (!Application.isPlaying)
        {
            return;
        }

        health = maxHealth;
        lastTimeTick = -1;

        bevInputData.Reset();

		isRiding = false;

		buffController.Reset();

		hatredRegulator.Reset();

		rage = 0;

		currentTamingProbability = initTamingProbability;

        clonedMaterial.SetFloat("_Light", 1);
        if (clonedExtraMaterial != null)
        {
            clonedExtraMaterial.SetFloat("_Light", 1);
        }
    }

    public void SetHealth(float newHealth)
    {
        health = newHealth;
    }

	public void SetTamingState(float favorability, int probability)
	{
		tamingFavorability = favorability;
		currentTamingProbability = probability;
	}

	public virtual bool AddFavorability()
	{
		if(!isRidable || health <= 0 || isTamed)
		{
			return false;
		}

		if(TimeManager.instance.time - lastFeedTime < feedTimeInterval)
		{
			return false;
		}

        AudioManager.instance.PlayAnimalAudio(idleAudio);
		
		if(World.instance.isTutorial)
		{
			TutorialManager.instance.IsFeeded = true;
		}
		
		if(tamingFavorability < maxTamingFavorability)
		{
			tamingFavorability += 1;
		}

		lastFeedTime = TimeManager.instance.time;
		
		SpawnFavorParticle();

		if(World.instance.tamedEntityManager.IsEntityTamed(entityID))
		{
			return true;
		}
		
		// try to tame it
		if(tamingFavorability >= tamingSucceedFavorability)
		{
			if(World.instance.player.skillManager.CanUseMount())
			{
				if(Random.Range(0, 100) < currentTamingProbability)
				{
					isTamed = true;
					World.instance.tamedEntityManager.AddTamedEntity(this);
					buffController.Reset();
					// Add saddle
					if(saddle != null)
					{
						saddle.enabled = true;
					}
				}
				currentTamingProbability += tamingProbabilityInc;
			}
		}
		return true;
	}

	protected virtual void SpawnFavorParticle()
	{

	}

    public Material GetMaterial()
    {
        return clonedMaterial;
    }

    public Material GetExtraMaterial()
    {
        return clonedExtraMaterial;
    }

	public bool IsFriendly()
	{
		return (isRidable && tamingFavorability >= tamingSucceedFavorability) || isTamed;
	}

	protected void Update()
	{
        // unload entity if index is wrong.
        Vector3i posi = pos;
        posi.x += World.instance.centerAxis.x;
        posi.z += World.instance.centerAxis.z;
        if (!World.instance.map.IsBlockExist(posi.x, posi.y, posi.z) && animalType != AnimalType.dragon)
        {
            if (isDarkMonster && !DayNightCycleController.instance.IsAtNight())
            {
                Recycle();
            }
            return;
        }

		if(isRiding)
		{
			Quaternion rot = CameraController.instance.transform.rotation;
			Quaternion targetRot = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, Time.deltaTime * 5);
			CameraController.instance.transform.rotation = rot;

            // Set material light for t he riding monster
            SetMaterialLight(posi);

			return;
		}

		if(isTutorialStop) return;

		if(GetDistanceFromPlayer() > 50
            && !IsBoss()
            && (!isDarkMonster || DayNightCycleController.instance.IsAtNight()))
		{
			{
				animationController.StopAllAnimation();
				UpdateInternal();
			}
			return;
		}

		base.Update();

#if ENABLE_AI
        // Evaluate and maintain the behavior node status
        bevInputData.deltaTime = Time.deltaTime;
        if (bevRoot.Evaluate(bevInputData))
        {
            bevRoot.Tick(bevInputData, null);
        }
#endif

		if(buffController.GetBuff() == BuffType.Frozen)
		{
			velocity.x *= buffController.SpeedReduce;
			velocity.z *= buffController.SpeedReduce;
		}

		if (isRidable)
		{
			if(!isTamed && TimeManager.instance.time - lastFeedTime > feedTimeInterval)
			{
				tamingFavorability -= (tamingFavorabilityReduceSpeed * Time.deltaTime);
				if (tamingFavorability < 0)
				{
					tamingFavorability = 0;
				}
			}
		}
		
		buffController.Update();
		
		if(hatred > 0 && hatredRegulator.IsReady(Time.deltaTime))
		{
			hatred = Mathf.Max(0, hatred - hatredDecreasePerSecond);
		}

        // Set material light for particular block pos
        SetMaterialLight(posi);
	}

	public override void MoveEntity(float x, float y, float z)
	{
		float t = Time.deltaTime;
		float nx = x + pushVelocity.x * t;
		float ny = y + pushVelocity.y * t;
		float nz = z + pushVelocity.z * t;

		base.MoveEntity(nx, ny, nz);
		PushEntity(nx, ny, nz);
	}

	public override void OnDamage(DamageType damageType, float amount)
	{
		OnDamage(damageType, amount, 0);
	}

	public override void OnDamage(DamageType damageType, float amount, int buffLevel)
	{
		if(isTamed)
		{
			return;
		}
		
		// ignore fall damage
		if(damageType == DamageType.Fall)
		{
			return;
		}
		
		if(TimeManager.instance.time - lastDamageTime < DAMAGE_COOL_TIME)
		{
			return;
		}

		// if the entity is ridable, then attack the entity will decrease favorability.
		if(damageType == DamageType.Entity)
		{
			if(isRidable)
			{
				tamingFavorability = 0;
			}
		}

		amount = Mathf.Max((MAX_ARMOR_VALUE - defense) / MAX_ARMOR_VALUE * amount, 0);

        // can't harm the animal if it's already death
		if(health <= 0)
		{
			return;
		}

		if(damageType == DamageType.Fall ||
			(damageType & DamageType.Entity) == DamageType.Entity ||
            damageType == DamageType.Cactus)
		{
			// When hatred is full, rage attack can't cause hit action
			if(maxRage > 0 && rage >= maxRage && (damageType & DamageType.Entity) == DamageType.Entity)
			{
				bevInputData.isHited = false;
			}
			else
			{
				bevInputData.isHited = true;
			}
			lastDamageTime = TimeManager.instance.time;

			if((damageType & DamageType.Frozen) == DamageType.Frozen)
			{
				buffController.SetBuff(BuffType.Frozen, buffLevel);
			}
			else if((damageType & DamageType.Burning) == DamageType.Burning)
			{
				buffController.SetBuff(BuffType.Burning, buffLevel);
			}
		}

		health = Mathf.Max(health - amount, 0);

		if(IsBoss() && World.instance.isInBossStage)
		{
			GameSceneController.instance.uiPlaying.SetBossHealth(health/maxHealth);
			if(health <= 0)
			{
				GameSceneController.instance.uiPlaying.SetBossHealthVisibility(false);

                GameSceneController.instance.uiMessage.ShowMessage(GlobalStringManager.dict["kill_boss"], false);

				AudioManager.instance.StopDungeonMusic();
				Platform.FlurryDungeonSuccess(World.instance.dungeonIndex);
			}
		}

		if((damageType & DamageType.Entity) == DamageType.Entity && health > 0)
		{
			hatred = maxHatred;
			rage ++;
		}

		if(health <= 0 && (damageType | DamageType.Cactus) != DamageType.Cactus)
		{
			AddKillCountRecord();
		}

		if(health > 0)
		{
			AudioManager.instance.PlayAnimalAudio(hitAudio);
		}

		buffController.PlayAnimHurt();
	}

    public virtual void DropItems()
	{
		if(dropoutItems == null)
		{
			return;
		}

		int processedMask = 0;
		for(int i = 0; i < dropoutItems.Count; i++)
		{
			// check if the index has been processed
			if((processedMask & (1 << i)) != 0)
			{
				continue;
			}

			int id = dropoutItems[i].id;
			int count = 0;
			for(int j = i; j < dropoutItems.Count; j++)
			{
				if(id == dropoutItems[j].id)
				{
					if(Random.Range(0, 100) < dropoutItems[j].probabilityPercentage)
					{
						count ++;
					}
					processedMask |= 1 << (j & 31);
				}
			}
			
			if(count > 0)
			{
				FallObjectController.instance.CreateFallObject(aabb, id, count);
			}
		}
	}

	public void AddKillCountRecord()
	{
        if (GlobalData.achievementManager != null)
        {
            GlobalData.achievementManager.AddKillCount(livingID);
        }
		MissionController.instance.killCounter.AddKillCount(livingID);
	}

	/// <summary>
	/// get max distance from player
	/// </summary>
	/// <returns></returns>
	public float GetDistanceFromPlayer()
	{	
		return Mathf.Max(Mathf.Abs(lastPosition.x - World.instance.player.lastPosition.x), 
			Mathf.Abs(lastPosition.z - World.instance.player.lastPosition.z));
	}

	public float GetHealth()
	{
		return health;
	}

    #region serialize
    
    public override LibNbt.Tags.NbtCompound GetNbtData()
	{
		if(isTamed || health <= 0)
		{
			return null;
		}

		LibNbt.Tags.NbtCompound data = new LibNbt.Tags.NbtCompound();
		data.Tags.Add(new LibNbt.Tags.NbtInt("id", entityID));
		data.Tags.Add(new LibNbt.Tags.NbtFloat("x", lastPosition.x));
        data.Tags.Add(new LibNbt.Tags.NbtFloat("y", lastPosition.y));
        data.Tags.Add(new LibNbt.Tags.NbtFloat("z", lastPosition.z));
		data.Tags.Add(new LibNbt.Tags.NbtInt("cx", World.instance.oldCenterAxis.x));
		data.Tags.Add(new LibNbt.Tags.NbtInt("cz", World.instance.oldCenterAxis.z));
        data.Tags.Add(new LibNbt.Tags.NbtFloat("rotX", lastRotation.x));
        data.Tags.Add(new LibNbt.Tags.NbtFloat("rotY", lastRotation.y));
        data.Tags.Add(new LibNbt.Tags.NbtFloat("rotZ", lastRotation.z));
        data.Tags.Add(new LibNbt.Tags.NbtFloat("rotW", lastRotation.w));
		data.Tags.Add(new LibNbt.Tags.NbtFloat("health", health));
		data.Tags.Add(new LibNbt.Tags.NbtInt("timeTick", lastTimeTick));
		if(isRidable)
		{
			data.Tags.Add(new LibNbt.Tags.NbtFloat("favor", tamingFavorability));
			data.Tags.Add(new LibNbt.Tags.NbtInt("probability", currentTamingProbability));
		}
		data.Tags.Add(new LibNbt.Tags.NbtInt("buffType", (int)buffController.GetBuff()));
		data.Tags.Add(new LibNbt.Tags.NbtInt("buffLevel", buffController.BuffLevel));
		data.Tags.Add(new LibNbt.Tags.NbtFloat("buffPassedTime", buffController.PassedTime));
		return data;
	}

	/// <summary>
	/// create entity by tag
	/// entityCompound:
	/// "id" : entityID
	/// "x" : last positin x
	/// "y" : last position y
	/// "z" : last position z
	/// "cx" : old map center axis x
	/// "cz" : old map center axis z
	/// "rotX" : rotation x
	/// "rotY" : rotation y
	/// "rotZ" : rotation z
	/// "rotW" : rotation w
	/// "health" : health
	/// if isRidable, then
	///   "favor" : tamingFavorability
	///   "probability" : currentTamingProbability
	/// "buffType" : buff type
	/// "buffLevel" : buff level
	/// </summary>
	/// <param name="entityCompound">tag data.</param>
	public override void Create(LibNbt.Tags.NbtCompound entityCompound)
	{
        if (isDarkMonster && World.instance.isLoaded &&
            AnimalCreator.instance.GetCurrentCount(animalType) >= AnimalCreator.instance.GetMaxCount(animalType))
        {
            return;
        }
        
        Vector3 pos = new Vector3(entityCompound.Get<LibNbt.Tags.NbtFloat>("x").Value,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("y").Value,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("z").Value);

		Vector3i oldCenterAxis = Vector3i.Zero;
		try
		{
            oldCenterAxis = new Vector3i(entityCompound.Get<LibNbt.Tags.NbtInt>("cx").Value,
				0, entityCompound.Get<LibNbt.Tags.NbtInt>("cz").Value);
		}
		catch
		{

		}

        // in dark stage, if the entity is too far away from player, it simply won't be created
        if (isDarkMonster &&
            !DayNightCycleController.instance.IsAtNight())
        {
            float dist = Mathf.Max(Mathf.Abs(pos.x - World.instance.player.lastPosition.x),
                Mathf.Abs(pos.z - World.instance.player.lastPosition.z));

            const float MAX_DARK_MONSTER_RECYCLE_DIST = 48;
            if (dist > MAX_DARK_MONSTER_RECYCLE_DIST)
            {
                return;
            }
        }

		Quaternion rot = new Quaternion(
			entityCompound.Get<LibNbt.Tags.NbtFloat>("rotX").Value,
            entityCompound.Get<LibNbt.Tags.NbtFloat>("rotY").Value,
        	entityCompound.Get<LibNbt.Tags.NbtFloat>("rotZ").Value,
			entityCompound.Get<LibNbt.Tags.NbtFloat>("rotW").Value);

		if(isRidable)
		{
			AnimalCreator.instance.AddCreateRequest(new AnimalCreateRequest(animalType,
				pos,
				rot,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("health").Value,
				entityCompound.Get<LibNbt.Tags.NbtInt>("timeTick").Value,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("favor").Value,
				entityCompound.Get<LibNbt.Tags.NbtInt>("probability").Value,
				(BuffType)entityCompound.Get<LibNbt.Tags.NbtInt>("buffType").Value,
				entityCompound.Get<LibNbt.Tags.NbtInt>("buffLevel").Value,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("buffPassedTime").Value,
				oldCenterAxis));
		}
		else
		{
			AnimalCreator.instance.AddCreateRequest(new AnimalCreateRequest(animalType,
				pos,
				rot,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("health").Value,
				entityCompound.Get<LibNbt.Tags.NbtInt>("timeTick").Value,
				(BuffType)entityCompound.Get<LibNbt.Tags.NbtInt>("buffType").Value,
				entityCompound.Get<LibNbt.Tags.NbtInt>("buffLevel").Value,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("buffPassedTime").Value,
				oldCenterAxis));
		}
	}

    #endregion

    public void SpawnSmoke()
    {
        Vector3 spawnPos = pos;
        spawnPos.y += Height / 2;
        SimpleEffectPool.instance.CreateSimple(SimpleEffectType.Smoke, spawnPos);
    }

	public override void Recycle(bool removeFromChunk = false)
	{
		if(removeFromChunk)
        {
            ResetSavedChunk();
        }

		if(isRiding) 
		{
			return;
		}
		AnimalCreator.instance.AddRecycleRequest(this);
	}

	public void AddPlayerExperience()
	{
		World.instance.player.skillManager.AddExperience(exp);
	}

	public void SetRidden(EntityPlayer player)
	{
		isRiding = true;
		aabb.Offset(-Vector3.up * 300);
		animationController.PlayAnimWalk();
	}

	public void ResetRidden()
	{
		isRiding = false;
		/* Reset the collider bounds after dismount */
		aabb.MinY = pos.y;
		aabb.MaxY = pos.y + Height;
		RefreshAABB();
		lastDismountTime = TimeManager.instance.time;
	}

	public bool CanBeRidden()
	{
		return !isRiding && TimeManager.instance.time - lastDismountTime > 1.0f;
	}

	public bool IsAwayFromPlayer()
	{
		if(GetDistanceFromPlayer() > MAX_DISTANCE_FOR_RECYCLE)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// in the boss stage, return true if the entity is outside the chunks -2 to 1 on x or z;
	/// </summary>
	public bool IsNearMapEdge()
	{
		if(!World.instance.isInBossStage)
		{
			return false;
		}

		Vector3i localPos = pos;
		localPos.x += World.instance.centerAxis.x;
		localPos.z += World.instance.centerAxis.z;
		int chunkX = localPos.x >> 4;
		int chunkZ = localPos.z >> 4;


		if(chunkX < -2 || chunkX > 1 ||
			chunkZ < -2 || chunkZ > 1)
		{
			return true;
		}
		return false;
	}

	public bool CheckAttack(Entity entity)
    {
        Vector3 eyePos = pos;
        eyePos.y += Height / 2;

        Vector3 checkPos = entity.pos;
        checkPos.y += entity.Height / 2;
        float distance = (checkPos - eyePos).magnitude - entity.Width / 2;
        Ray ray = new Ray(eyePos, checkPos - eyePos);
        PhysicsHelper.RayHitInfo info;
        return !PhysicsHelper.RayCast(ray, out info, distance, distance, true, true);
    }

	public virtual bool IsBoss()
	{
		return false;
	}

    private void SetMaterialLight(Vector3i posi)
    {
        if (World.instance.map.IsBlockExist(posi.x, posi.y, posi.z) && !World.instance.NeedUpdateSkyLight)
        {
            int x = posi.x >> 4;
            int z = posi.z >> 4;

            // check if current chunk need to update the skylight mesh data
            if (World.instance.map.GetChunk(x, z).needGenMesh)
            {
                return;
            }

            int light = World.instance.map.GetBlockLightValue(posi.x, posi.y, posi.z);
            clonedMaterial.SetFloat("_Light", World.lightValue[light]);
            if (clonedExtraMaterial != null)
            {
                clonedExtraMaterial.SetFloat("_Light", World.lightValue[light]);
            }
        }
    }

	public void StopAllAction(bool resetAnimation = false)
	{
		isTutorialStop = true;
		if(resetAnimation)
        {
			animationController.PlayAnimIdle();
        }
	}

	public void ResumeAction()
	{
		isTutorialStop = false;
		animationController.PlayAnimWalk();
	}
}
