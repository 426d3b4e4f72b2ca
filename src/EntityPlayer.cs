/*
 * Each frame Update finds the block at the player's feet to set the water, ladder and biome state,
 * chooses speeds (the mount's while riding, slower in water), turns the joystick by the camera's
 * yaw into horizontal velocity, moves, and then adds gravity. Walking, jumping and finished
 * actions feed the hunger controller. OnDamage keeps a short cool time between hits, lets armour
 * and the ice buff lower entity damage, and at zero health opens the revive panel and stops
 * movement, riding and the hand; OnRespawn refills health and hunger and again makes the spawn
 * drop harmless.
 */
using UnityEngine;

// The player: walks by the joystick relative to where the camera looks, jumps and swims by the jump button,
// rides a tamed mount, takes damage (armour lowers it) and dies into the revive panel.
public class EntityPlayer : EntityLiving
{
	private const float HURT_STATE_TIME = 5f;
	private const float PLAYER_DAMAGE_COOL_TIME = 0.5f;
	/// <summary>
	/// The defense at which entity damage drops to zero. Damage is scaled by (25 - defense) / 25,
	/// so defense 10 lets 60% through, and a defense above 25 is held at 0 by the Max in OnDamage.
	/// </summary>
	private const float MAX_DEFENSE = 25f;
	private const float WALK_EXHAUSTION = 0.01f;
	private const float JUMP_EXHAUSTION = 0.2f;
	private const float LADDER_SPEED = 2f;

	// food exhaustion of each PlayerAction
	private static readonly float[] actionExhaustion = new float[] { 0.025f, 0.3f, 3f };

	public HandHolder handHolder;

	public HungerController hungerController;

	public ArmorManager armorManager;

	public NewUIPlayerStatus uiPlayerStatus;

	public Transform trCamera;

	public SkillManager skillManager = new SkillManager();

	public EntityPlayerBuffController playerBuffController;

	public EntityLiving ridingEntity;

	[HideInInspector]
	public int currentBiomeID;

	[HideInInspector]
	public bool forbidPortal;

	// from the joystick: x to the right, y forward, length at most 1
	[HideInInspector]
	public Vector2 moveInput;

	[HideInInspector]
	public bool isJumpPressed;

	/// <summary>
	/// Starts far in the past so that neither the hurt state nor the damage cool time applies at
	/// the start.
	/// </summary>
	private float lastDamageTime = -100f;

	// from a spawn until he first stands: the drop from the spawn point onto the ground does not hurt
	private bool isDroppingToSpawn = true;

	public bool IsDead
	{
		get
		{
			return health <= 0f;
		}
	}

	public bool IsFullHealth
	{
		get
		{
			return health >= maxHealth;
		}
	}

	public bool IsInHurtState
	{
		get
		{
			// True for 5 seconds of TimeManager time after the last damage taken.
			return MonoInstance<TimeManager>.instance.time - lastDamageTime < HURT_STATE_TIME;
		}
	}

	protected override void AwakeInternal()
	{
		base.AwakeInternal();
		playerBuffController = new EntityPlayerBuffController(this);
	}

	// the player has no behaviour tree of an animal
	protected override void StartInternal()
	{
		isGravity = true;
		canAutoSwing = false;
		ResetAABB();
	}

	public void ResetAABB()
	{
		aabb.MinY = pos.y;
		aabb.MaxY = pos.y + Height;
		RefreshAABB();
	}

	private new void Update()
	{
		// Set every frame, even while loading or dead, so a level-up raises the cap at once;
		// health itself is not raised here.
		maxHealth = PlayerFileReader.maxHealth[skillManager.Level];
		if (!MonoInstance<World>.instance.isLoaded || IsDead)
		{
			return;
		}
		// The step is capped, so one long frame moves him no further than a 0.06 s frame would.
		float dt = Mathf.Min(Time.deltaTime, 0.06f);
		Vector3i blockPos = pos;
		// Converted to Vector3i and shifted by centerAxis into map coordinates, the same
		// conversion BlockPortal uses for its hits.
		blockPos += MonoInstance<World>.instance.centerAxis;
		Map map = MonoInstance<World>.instance.map;
		isOnWater = map.IsBlockExist(blockPos.x, blockPos.y, blockPos.z) && map.GetBlock(blockPos.x, blockPos.y, blockPos.z).IsWater();
		// On water: the feet block is water; in water: the block above it is water too. Each block
		// is checked for existence before it is read.
		isInWater = isOnWater && map.IsBlockExist(blockPos.x, blockPos.y + 1, blockPos.z) && map.GetBlock(blockPos.x, blockPos.y + 1, blockPos.z).IsWater();
		isInLadder = map.IsBlockExist(blockPos.x, blockPos.y, blockPos.z) && map.GetBlockType(blockPos.x, blockPos.y, blockPos.z) == BlockType.Ladder;
		currentBiomeID = map.GetBiomeAt(blockPos.x, blockPos.z);

		float forwardSpeed = moveSpeed;
		float sideSpeed = moveSpeed;
		float upSpeed = jumpSpeed;
		if (isRiding)
		{
			// On a mount, pushing back uses its backward speed, which may differ from its forward
			// speed.
			forwardSpeed = moveInput.y >= 0f ? ridingEntity.ridingSpeedForward : ridingEntity.ridingSpeedBack;
			sideSpeed = ridingEntity.ridingSpeedHorizontal;
			upSpeed = ridingEntity.ridingJumpSpeed;
		}
		else if (isInWater)
		{
			forwardSpeed = sideSpeed = moveSpeed * WATER_SPEED_REDUCE;
		}
		// Only the camera's yaw is used, so looking up or down does not slow walking. At yaw 90,
		// an input of (0, 1) moves along +x.
		Quaternion yaw = Quaternion.Euler(0f, GetRotation().eulerAngles.y, 0f);
		Vector3 move = yaw * new Vector3(moveInput.x * sideSpeed, 0f, moveInput.y * forwardSpeed);
		velocity.x = move.x;
		velocity.z = move.z;
		if (isJumpPressed)
		{
			if (isInWater)
			{
				// Holding jump in water gives swimSpeed every frame and costs no food.
				velocity.y = swimSpeed;
			}
			else if (isGrounded || isOnWater && isCollidedHorizontally)
			{
				velocity.y = upSpeed;
				hungerController.AddFoodExhuastion(JUMP_EXHAUSTION);
			}
		}
		// This overrides any jump velocity: pushing into a wall or holding jump climbs at a fixed
		// speed.
		if (isInLadder && (isCollidedHorizontally || isJumpPressed))
		{
			velocity.y = LADDER_SPEED;
		}
		Vector3 from = pos;
		MoveEntity(velocity.x * dt, velocity.y * dt, velocity.z * dt);
		pos = nextPosition;
		// Cleared on the first frame he is grounded or in water, and it then stays false until
		// OnRespawn.
		isDroppingToSpawn &= !isGrounded && !isInWater;
		// Gravity is applied after the move, and falling speed is capped at 100.
		velocity.y = Mathf.Max(velocity.y - gravity * dt, -100f);
		pushVelocity = Vector3.zero;
		lastPosition = pos;
		lastRotation = transform.rotation;
		if (isRiding)
		{
			// The mount follows the player rather than moving itself.
			ridingEntity.pos = pos;
		}
		else
		{
			// Charged by the horizontal distance actually moved: 1 block costs 0.01.
			hungerController.AddFoodExhuastion(new Vector2(pos.x - from.x, pos.z - from.z).magnitude * WALK_EXHAUSTION);
		}
		handHolder.animationController.SetWalkSpeed(isGrounded ? moveInput.magnitude : 0f);
		playerBuffController.Update();
	}

	protected override void OnJumpDown()
	{
		MonoInstance<AudioManager>.instance.PlayJumpDownAudio();
	}

	public void StopMove()
	{
		moveInput = Vector2.zero;
		isJumpPressed = false;
		velocity.x = 0f;
		velocity.z = 0f;
	}

	public Quaternion GetRotation()
	{
		return MonoInstance<CameraController>.instance.cameraHolder.rotation;
	}

	public void SetRotation(Quaternion rotation)
	{
		MonoInstance<CameraController>.instance.cameraHolder.rotation = rotation;
	}

	public Vector3 GetBackPositionForSummoning()
	{
		// 2 units behind him along the camera's yaw and 1 unit up.
		return pos - Quaternion.Euler(0f, GetRotation().eulerAngles.y, 0f) * Vector3.forward * 2f + Vector3.up;
	}

	public float GetDamage()
	{
		return PlayerFileReader.damage[skillManager.Level] + handHolder.GetAdditionDamage();
	}

	// digging and hitting also wear the held tool
	public void OnActionComplete(PlayerAction action, float amount)
	{
		// Indexed by the action's int value, so the order of PlayerAction must match the three
		// entries.
		hungerController.AddFoodExhuastion(actionExhaustion[(int)action] * amount);
		if (action != PlayerAction.Recovery)
		{
			handHolder.ReduceDurability();
		}
	}

	public void Mount(EntityLiving entity)
	{
		if (isRiding || !entity.CanBeRidden())
		{
			return;
		}
		// He is moved onto the mount before it is marked as ridden.
		Transport(entity.pos);
		entity.SetRidden(this);
		ridingEntity = entity;
		isRiding = true;
	}

	public void Dismount()
	{
		if (!isRiding)
		{
			return;
		}
		isRiding = false;
		// The mount is left where the player stands.
		ridingEntity.pos = pos;
		ridingEntity.ResetRidden();
		ridingEntity = null;
	}

	public override void OnDamage(DamageType damageType, float amount, int buffLevel)
	{
		// Ignored while dead, within 0.5 s of the last damage, or as fall damage during the spawn
		// drop.
		if (IsDead || MonoInstance<TimeManager>.instance.time - lastDamageTime < PLAYER_DAMAGE_COOL_TIME || damageType == DamageType.Fall && isDroppingToSpawn)
		{
			return;
		}
		if ((damageType & DamageType.Entity) == DamageType.Entity)
		{
			float defense = armorManager.GetTotalArmorDefense() + playerBuffController.IceDefense;
			// Only hits that carry the Entity flag, burning and freezing hits included, are
			// lowered. Example: amount 10 and defense 15 give 10 × 10 / 25 = 4.
			amount = Mathf.Max((MAX_DEFENSE - defense) / MAX_DEFENSE * amount, 0f);
			armorManager.ReduceDurability();
		}
		// The cool time starts even when armour brought the amount down to 0.
		lastDamageTime = MonoInstance<TimeManager>.instance.time;
		health = Mathf.Max(health - amount, 0f);
		if (IsDead)
		{
			MonoInstance<AudioManager>.instance.PlayPlayerDeathAudio();
			MonoInstance<GameSceneController>.instance.ShowRevive();
			OnStartDie();
		}
		else
		{
			MonoInstance<AudioManager>.instance.PlayPlayerHitAudio();
		}
	}

	public void OnStartDie()
	{
		Dismount();
		StopMove();
		handHolder.ResetStates();
	}

	public void OnRespawn()
	{
		OnRecoveryAll();
		velocity = Vector3.zero;
		isGrounded = false;
		// Being ungrounded and dropping again makes the fall from the spawn point harmless.
		isDroppingToSpawn = true;
	}

	public void OnRecovery(float amount)
	{
		// Health is capped at maxHealth.
		health = Mathf.Min(health + amount, maxHealth);
	}

	public void OnRecoveryAll()
	{
		health = maxHealth;
		hungerController.OnRecoveryAll();
	}
}
