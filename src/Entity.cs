/*
 * Serves as the base for world objects that move through the voxel map with gravity, water and box
 * collision. Each frame Update caps the time step, samples the block at the entity's feet to set
 * the water flags, and calls MoveEntity with velocity minus any water flow. MoveEntity resolves
 * the move against colliding boxes one axis at a time, writes nextPosition and updates the
 * grounded, step-up, cactus and fall-damage state. Update then copies nextPosition into the
 * transform and applies gravity. UpdateInternal keeps the entity registered with the chunk under
 * it. Subclasses hook in through the Internal methods and the OnDamage/OnJumpDown overrides.
 */
using System.Collections.Generic;
using LibNbt.Tags;
using UnityEngine;

public abstract class Entity : MonoBehaviour
{
	public enum CollideLayer
	{
		All,
		Player,
		Animal,
		FallObject,
		Projectile
	}

	protected const float WATER_SPEED_REDUCE = 0.5f;

	public int entityID;

	public CollideLayer collideLayer;

	public Material selfMaterial;

	public MeshRenderer[] selfRenderers;

	public Vector3 velocity;

	[HideInInspector]
	public Vector3 pushVelocity;

	public int weight;

	public bool isGravity;

	[HideInInspector]
	public bool isGrounded;

	[HideInInspector]
	public bool isInWater;

	[HideInInspector]
	public bool isOnWater;

	public float length;

	public float Width;

	public float Height;

	public float StepHeight;

	[HideInInspector]
	public bool canAutoSwing;

	[HideInInspector]
	public bool isCollidedHorizontally;

	[HideInInspector]
	public bool isCollidedVertically;

	[HideInInspector]
	public bool isInLadder;

	protected bool isInAir;

	/// <summary>
	/// Integer height at which the entity last left the ground, or was last in water. A landing
	/// more than 3 blocks below it causes fall damage.
	/// </summary>
	private int lastGroundHeight;

	[HideInInspector]
	public bool savedInChunk;

	[HideInInspector]
	public int savedChunkX;

	[HideInInspector]
	public int savedChunkZ;

	[HideInInspector]
	public Vector3 lastPosition;

	[HideInInspector]
	public Quaternion lastRotation;

	/// <summary>
	/// Set by ResetSavedChunk and cleared by Reset. While it is set, UpdateSavedChunk stops
	/// registering the entity with chunks.
	/// </summary>
	private bool isRecycled;

	/// <summary>
	/// Collision box in world position space. It is moved alongside the transform by MoveEntity and
	/// Transport, and its position is what ends up in nextPosition.
	/// </summary>
	[HideInInspector]
	public AABB aabb = AABB.NewAABB(0f, 0f, 0f, 0f, 0f, 0f);

	[HideInInspector]
	public Vector3 nextPosition = default(Vector3);

	public float moveSpeed = 3f;

	public float jumpSpeed = 7f;

	public float swimSpeed = 3.5f;

	[HideInInspector]
	public float gravity = 19.6f;

	protected Material clonedMaterial;

	public virtual Vector3 pos
	{
		get
		{
			return base.transform.position;
		}
		set
		{
			base.transform.position = value;
		}
	}

	public Vector3 eulerAngle
	{
		get
		{
			return base.transform.rotation.eulerAngles;
		}
		set
		{
			base.transform.rotation = Quaternion.Euler(value);
		}
	}

	private void Awake()
	{
		AwakeInternal();
	}

	private void Start()
	{
		StartInternal();
	}

	protected void Update()
	{
		if (!MonoInstance<World>.instance.isLoaded)
		{
			return;
		}
		if (!IsStaticEntity())
		{
			float deltaTime = Time.deltaTime;
			// The step is capped at 0.06 s so a long frame cannot move the entity far enough to
			// pass through blocks in one MoveEntity call.
			if (deltaTime > 0.06f)
			{
				deltaTime = 0.06f;
			}
			bool inFlowingWater = false;
			// Block coordinates are the floored position shifted by the world's centerAxis on x
			// and z; y is used unshifted.
			int x = MathHelper.FastFloor(pos.x) + MonoInstance<World>.instance.centerAxis.x;
			int y = MathHelper.FastFloor(pos.y);
			int z = MathHelper.FastFloor(pos.z) + MonoInstance<World>.instance.centerAxis.z;
			// If no block exists at the feet, isOnWater and isInWater keep their values from the
			// previous frame.
			if (MonoInstance<World>.instance.map.IsBlockExist(x, y, z))
			{
				Block block = MonoInstance<World>.instance.map.GetBlock(x, y, z);
				inFlowingWater = block.type == BlockType.WaterFlow;
				if (block.IsWater())
				{
					isOnWater = true;
					if (MonoInstance<World>.instance.map.IsBlockExist(x, y + 1, z))
					{
						// The entity counts as in water only when the block above its feet is also
						// water; water at the feet alone only sets isOnWater.
						isInWater = MonoInstance<World>.instance.map.GetBlock(x, y + 1, z).IsWater();
					}
					else
					{
						isInWater = false;
					}
				}
				else
				{
					isOnWater = false;
					isInWater = false;
				}
			}
			Vector3 flowDirection = Vector3.zero;
			if (inFlowingWater)
			{
				flowDirection = Block.waterFlow.GetFlowDirection(MonoInstance<World>.instance.map, x, y, z);
			}
			if (isOnWater || isInWater || inFlowingWater)
			{
				// Resetting the fall start height while touching water means a fall is measured
				// from the last water contact.
				lastGroundHeight = MathHelper.FastFloor(pos.y);
			}
			// The flow direction is subtracted from velocity, and the result is scaled to a
			// displacement for this step.
			MoveEntity((velocity.x - flowDirection.x) * deltaTime, (velocity.y - flowDirection.y) * deltaTime, (velocity.z - flowDirection.z) * deltaTime);
			pos = nextPosition;
			if (isGravity)
			{
				velocity.y -= gravity * deltaTime;
				// Downward speed is capped at 100 units per second.
				if (velocity.y < -100f)
				{
					velocity.y = -100f;
				}
			}
		}
		UpdateInternal();
	}

	protected virtual void AwakeInternal()
	{
		if (selfMaterial != null)
		{
			// The material is copied and assigned to every renderer, so later changes to
			// clonedMaterial affect only this entity.
			clonedMaterial = Object.Instantiate(selfMaterial) as Material;
			foreach (MeshRenderer meshRenderer in selfRenderers)
			{
				meshRenderer.material = clonedMaterial;
			}
		}
	}

	protected virtual void StartInternal()
	{
		isGravity = true;
		// Height comes from pos.y and Height here, while RefreshAABB sets only the horizontal
		// extent, so both are needed before the first move.
		aabb.MinY = pos.y;
		aabb.MaxY = pos.y + Height;
		RefreshAABB();
		isInAir = false;
	}

	protected virtual void UpdateInternal()
	{
		// pushVelocity is cleared after each frame's update, so pushes from PushEntity last one
		// frame.
		pushVelocity = Vector3.zero;
		UpdateSavedChunk();
	}

	protected void UpdateSavedChunk()
	{
		Vector3 position = (lastPosition = pos);
		lastRotation = base.transform.rotation;
		if (!isRecycled && !MonoInstance<World>.instance.isInBossStage)
		{
			// The shift by 4 divides the block coordinate by 16 to get the chunk index, rounding
			// toward negative infinity.
			int chunkX = (MathHelper.FastFloor(position.x) + MonoInstance<World>.instance.centerAxis.x) >> 4;
			int chunkZ = (MathHelper.FastFloor(position.z) + MonoInstance<World>.instance.centerAxis.z) >> 4;
			// If the chunk under the entity is not loaded, the registration is left as it was.
			if (!MonoInstance<World>.instance.map.IsChunkExist(chunkX, chunkZ))
			{
				return;
			}
			if (!savedInChunk)
			{
				MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ).AddEntity(this);
			}
			else if (MonoInstance<World>.instance.map.IsChunkExist(savedChunkX, savedChunkZ) && (chunkX != savedChunkX || chunkZ != savedChunkZ))
			{
				MonoInstance<World>.instance.map.GetChunk(savedChunkX, savedChunkZ).RemoveEntity(this);
				MonoInstance<World>.instance.map.GetChunk(chunkX, chunkZ).AddEntity(this);
			}
		}
	}

	public virtual bool IsStaticEntity()
	{
		return false;
	}

	public virtual void MoveEntity(float x, float y, float z)
	{
		// A zero move still refreshes nextPosition from the box, so Update's pos assignment does
		// not move the entity.
		if (x == 0f && y == 0f && z == 0f)
		{
			nextPosition = aabb.getPos();
			return;
		}
		float offsetX = x;
		float offsetY = y;
		float offsetZ = z;
		AABB originalAabb = aabb.copy();
		// Colliders are collected once for the box stretched along the whole move, then reused for
		// all three axes.
		List<PhysicsHelper.CollideInfo> collidingAABBs = PhysicsHelper.GetCollidingAABBs(this, aabb.AddCoord(x, y, z), false, true, CollideLayer.All);
		// Y is resolved first, and the box is offset before X and then Z, so each axis is clipped
		// against the box already moved on earlier axes.
		for (int i = 0; i < collidingAABBs.Count && y != 0f; i++)
		{
			y = collidingAABBs[i].aabb.CalculateYOffset(aabb, y);
		}
		aabb.Offset(0f, y, 0f);
		for (int j = 0; j < collidingAABBs.Count && x != 0f; j++)
		{
			x = collidingAABBs[j].aabb.CalculateXOffset(aabb, x);
		}
		aabb.Offset(x, 0f, 0f);
		for (int k = 0; k < collidingAABBs.Count && z != 0f; k++)
		{
			z = collidingAABBs[k].aabb.CalculateZOffset(aabb, z);
		}
		aabb.Offset(0f, 0f, z);
		if (canAutoSwing && isInWater)
		{
			velocity.y = swimSpeed;
		}
		// Entities with canAutoSwing step when grounded or in water. Other entities step only when
		// GlobalData.autoJump is on and they are grounded and out of water.
		bool canStep = canAutoSwing && (isGrounded || isInWater);
		if (!canStep)
		{
			canStep = GlobalData.autoJump && !canAutoSwing && !isInWater && isGrounded;
		}
		bool jumped = false;
		// A step is tried only when a horizontal axis was clipped. The original box is lifted by
		// StepHeight + 0.01 and moved by the full requested offset on the blocked axes. If that
		// box collides with nothing, the entity jumps.
		if (StepHeight > 0.1f && canStep && (!Mathf.Approximately(x, offsetX) || !Mathf.Approximately(z, offsetZ)))
		{
			AABB stepAabb = originalAabb.copy();
			collidingAABBs = PhysicsHelper.GetCollidingAABBs(this, stepAabb.Offset(Mathf.Approximately(x, offsetX) ? 0f : offsetX, StepHeight + 0.01f, Mathf.Approximately(z, offsetZ) ? 0f : offsetZ), false, true, CollideLayer.All);
			if (collidingAABBs.Count == 0)
			{
				velocity.y = jumpSpeed;
				jumped = true;
			}
		}
		nextPosition = aabb.getPos();
		isCollidedHorizontally = !Mathf.Approximately(offsetX, x) || !Mathf.Approximately(offsetZ, z);
		isCollidedVertically = !Mathf.Approximately(offsetY, y);
		// Grounded means the vertical move was clipped while moving downward. Hitting a ceiling
		// sets isCollidedVertically but not isGrounded.
		isGrounded = !Mathf.Approximately(offsetY, y) && offsetY < 0f;
		Vector3i blockPos = nextPosition;
		blockPos.x += MonoInstance<World>.instance.centerAxis.x;
		blockPos.z += MonoInstance<World>.instance.centerAxis.z;
		// Cactus damage comes from the block below after a vertical collision, or from the
		// neighbouring block on a clipped horizontal axis.
		if (isCollidedVertically && MonoInstance<World>.instance.map.IsBlockExist(blockPos.x, blockPos.y - 1, blockPos.z) && MonoInstance<World>.instance.map.GetBlockType(blockPos.x, blockPos.y - 1, blockPos.z) == BlockType.Cactus)
		{
			OnDamage(DamageType.Cactus, 1f);
		}
		if (!Mathf.Approximately(x, offsetX))
		{
			velocity.x = 0f;
			if (x > 0f && MonoInstance<World>.instance.map.IsBlockExist(blockPos.x + 1, blockPos.y, blockPos.z) && MonoInstance<World>.instance.map.GetBlockType(blockPos.x + 1, blockPos.y, blockPos.z) == BlockType.Cactus)
			{
				OnDamage(DamageType.Cactus, 1f);
			}
			else if (x <= 0f && MonoInstance<World>.instance.map.IsBlockExist(blockPos.x - 1, blockPos.y, blockPos.z) && MonoInstance<World>.instance.map.GetBlockType(blockPos.x - 1, blockPos.y, blockPos.z) == BlockType.Cactus)
			{
				OnDamage(DamageType.Cactus, 1f);
			}
		}
		// After a successful step, the upward jumpSpeed set above is kept instead of being zeroed
		// by the vertical collision.
		if (!Mathf.Approximately(y, offsetY) && !jumped)
		{
			velocity.y = 0f;
		}
		if (!Mathf.Approximately(z, offsetZ))
		{
			velocity.z = 0f;
			if (z > 0f && MonoInstance<World>.instance.map.IsBlockExist(blockPos.x, blockPos.y, blockPos.z + 1) && MonoInstance<World>.instance.map.GetBlockType(blockPos.x, blockPos.y, blockPos.z + 1) == BlockType.Cactus)
			{
				OnDamage(DamageType.Cactus, 1f);
			}
			else if (z <= 0f && MonoInstance<World>.instance.map.IsBlockExist(blockPos.x, blockPos.y, blockPos.z - 1) && MonoInstance<World>.instance.map.GetBlockType(blockPos.x, blockPos.y, blockPos.z - 1) == BlockType.Cactus)
			{
				OnDamage(DamageType.Cactus, 1f);
			}
		}
		if (jumped)
		{
			isGrounded = false;
		}
		// Leaving the ground records the start height. Touching a ladder ends the airborne state
		// without damage, and landing on ground that is not water calls OnJumpDown.
		if (!isInAir && !isGrounded && !isInLadder)
		{
			isInAir = true;
			lastGroundHeight = (int)pos.y;
		}
		else if (isInAir && isInLadder)
		{
			isInAir = false;
		}
		else if (isInAir && isGrounded)
		{
			isInAir = false;
			if (!isOnWater)
			{
				OnJumpDown();
				// Worked example: an entity leaves the ground at height 10 and lands at 5. Since
				// 10 > 8, the damage is 10 - 5 - 3 = 2.
				if (lastGroundHeight > pos.y + 3f)
				{
					OnDamage(DamageType.Fall, lastGroundHeight - (int)pos.y - 3);
				}
			}
		}
	}

	protected virtual void PushEntity(float x, float y, float z)
	{
		List<PhysicsHelper.CollideInfo> collidingEntities = PhysicsHelper.GetCollidingEntities(this, aabb.AddCoord(x, y, z));
		for (int i = 0; i < collidingEntities.Count; i++)
		{
			Entity entity = collidingEntities[i].blockEntityUnion.entity;
			// Only entities no heavier than this one are pushed.
			if (entity.weight > weight)
			{
				continue;
			}
			Vector3 offset = entity.pos - pos;
			// Identical positions get a small x offset so normalization yields a real direction.
			if (offset == Vector3.zero)
			{
				offset.x = 0.01f;
			}
			// Strength is the inverse distance clamped to 1–5. At a distance of 0.5, strength is 2
			// and the push adds 2.4 to pushVelocity.
			float strength = Mathf.Clamp(1f / offset.magnitude, 1f, 5f);
			entity.pushVelocity += offset.normalized * 1.2f * strength;
		}
	}

	public virtual void OnHit()
	{
	}

	protected virtual void OnJumpDown()
	{
	}

	public virtual void OnDamage(DamageType damageType, float amount)
	{
	}

	public virtual void OnDamage(DamageType damageType, float amount, int buffLevel)
	{
	}

	public virtual void Reset()
	{
		savedInChunk = false;
		isRecycled = false;
		// Re-centres the box on the current position, so a reused entity does not keep its old
		// box.
		aabb.TranslateEntityBB(pos);
		lastPosition = pos;
	}

	public void Transport(Vector3 newPos)
	{
		Vector3 oldPos = pos;
		// The box is shifted by the position delta so that it and the transform stay in step.
		aabb.Offset(newPos.x - oldPos.x, newPos.y - oldPos.y, newPos.z - oldPos.z);
		nextPosition = aabb.getPos();
		pos = nextPosition;
	}

	public void SetSavedChunk(Chunk chunk)
	{
		savedInChunk = true;
		savedChunkX = chunk.chunkX;
		savedChunkZ = chunk.chunkZ;
	}

	public void ResetSavedChunk()
	{
		// Marks the entity recycled before unregistering, so UpdateSavedChunk will not add it back
		// to a chunk.
		isRecycled = true;
		if (savedInChunk)
		{
			if (MonoInstance<World>.instance.map.IsChunkExist(savedChunkX, savedChunkZ))
			{
				MonoInstance<World>.instance.map.GetChunk(savedChunkX, savedChunkZ).RemoveEntity(this);
			}
			SetUnsaved();
		}
	}

	public void SetUnsaved()
	{
		savedInChunk = false;
	}

	public virtual NbtCompound GetNbtData()
	{
		return null;
	}

	public virtual void Create(NbtCompound entityCompound)
	{
	}

	public virtual void Recycle(bool removeFromChunk = false)
	{
	}

	/// <summary>
	/// Takes the Width by length footprint rotated by the transform and sets the box's X and Z to
	/// the min and max of its four corners. A 1 by 2 footprint turned 90° about y spans 2 on x and
	/// 1 on z. Y is left unchanged.
	/// </summary>
	protected void RefreshAABB()
	{
		Vector3 center = pos;
		Vector3 forward = base.transform.forward;
		Vector3 right = base.transform.right;
		Vector3 frontLeft = center - right * (Width * 0.5f) + forward * (length * 0.5f);
		Vector3 frontRight = center + right * (Width * 0.5f) + forward * (length * 0.5f);
		Vector3 backLeft = center - right * (Width * 0.5f) - forward * (length * 0.5f);
		Vector3 backRight = center + right * (Width * 0.5f) - forward * (length * 0.5f);
		float minX = frontLeft.x;
		if (minX > frontRight.x)
		{
			minX = frontRight.x;
		}
		if (minX > backLeft.x)
		{
			minX = backLeft.x;
		}
		if (minX > backRight.x)
		{
			minX = backRight.x;
		}
		float minZ = frontLeft.z;
		if (minZ > frontRight.z)
		{
			minZ = frontRight.z;
		}
		if (minZ > backLeft.z)
		{
			minZ = backLeft.z;
		}
		if (minZ > backRight.z)
		{
			minZ = backRight.z;
		}
		float maxX = frontLeft.x;
		if (maxX < frontRight.x)
		{
			maxX = frontRight.x;
		}
		if (maxX < backLeft.x)
		{
			maxX = backLeft.x;
		}
		if (maxX < backRight.x)
		{
			maxX = backRight.x;
		}
		float maxZ = frontLeft.z;
		if (maxZ < frontRight.z)
		{
			maxZ = frontRight.z;
		}
		if (maxZ < backLeft.z)
		{
			maxZ = backLeft.z;
		}
		if (maxZ < backRight.z)
		{
			maxZ = backRight.z;
		}
		aabb.MinX = minX;
		aabb.MaxX = maxX;
		aabb.MinZ = minZ;
		aabb.MaxZ = maxZ;
	}
}
