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

	private bool isRecycled;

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
			float num = Time.deltaTime;
			if (num > 0.06f)
			{
				num = 0.06f;
			}
			bool flag = false;
			int x = MathHelper.FastFloor(pos.x) + MonoInstance<World>.instance.centerAxis.x;
			int y = MathHelper.FastFloor(pos.y);
			int z = MathHelper.FastFloor(pos.z) + MonoInstance<World>.instance.centerAxis.z;
			if (MonoInstance<World>.instance.map.IsBlockExist(x, y, z))
			{
				Block block = MonoInstance<World>.instance.map.GetBlock(x, y, z);
				flag = block.type == BlockType.WaterFlow;
				if (block.IsWater())
				{
					isOnWater = true;
					if (MonoInstance<World>.instance.map.IsBlockExist(x, y + 1, z))
					{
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
			Vector3 zero = Vector3.zero;
			if (flag)
			{
				zero = Block.waterFlow.GetFlowDirection(MonoInstance<World>.instance.map, x, y, z);
			}
			if (isOnWater || isInWater || flag)
			{
				lastGroundHeight = MathHelper.FastFloor(pos.y);
			}
			MoveEntity((velocity.x - zero.x) * num, (velocity.y - zero.y) * num, (velocity.z - zero.z) * num);
			pos = nextPosition;
			if (isGravity)
			{
				velocity.y -= gravity * num;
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
			clonedMaterial = Object.Instantiate(selfMaterial) as Material;
			MeshRenderer[] array = selfRenderers;
			foreach (MeshRenderer meshRenderer in array)
			{
				meshRenderer.material = clonedMaterial;
			}
		}
	}

	protected virtual void StartInternal()
	{
		isGravity = true;
		aabb.MinY = pos.y;
		aabb.MaxY = pos.y + Height;
		RefreshAABB();
		isInAir = false;
	}

	protected virtual void UpdateInternal()
	{
		pushVelocity = Vector3.zero;
		UpdateSavedChunk();
	}

	protected void UpdateSavedChunk()
	{
		Vector3 vector = (lastPosition = pos);
		lastRotation = base.transform.rotation;
		if (!isRecycled && !MonoInstance<World>.instance.isInBossStage)
		{
			int num = (MathHelper.FastFloor(vector.x) + MonoInstance<World>.instance.centerAxis.x) >> 4;
			int num2 = (MathHelper.FastFloor(vector.z) + MonoInstance<World>.instance.centerAxis.z) >> 4;
			if (!MonoInstance<World>.instance.map.IsChunkExist(num, num2))
			{
				return;
			}
			if (!savedInChunk)
			{
				MonoInstance<World>.instance.map.GetChunk(num, num2).AddEntity(this);
			}
			else if (MonoInstance<World>.instance.map.IsChunkExist(savedChunkX, savedChunkZ) && (num != savedChunkX || num2 != savedChunkZ))
			{
				MonoInstance<World>.instance.map.GetChunk(savedChunkX, savedChunkZ).RemoveEntity(this);
				MonoInstance<World>.instance.map.GetChunk(num, num2).AddEntity(this);
			}
		}
	}

	public virtual bool IsStaticEntity()
	{
		return false;
	}

	public virtual void MoveEntity(float x, float y, float z)
	{
		if (x == 0f && y == 0f && z == 0f)
		{
			nextPosition = aabb.getPos();
			return;
		}
		float num = x;
		float num2 = y;
		float num3 = z;
		AABB aABB = aabb.copy();
		List<PhysicsHelper.CollideInfo> collidingAABBs = PhysicsHelper.GetCollidingAABBs(this, aabb.AddCoord(x, y, z), false, true, CollideLayer.All);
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
		bool flag = canAutoSwing && (isGrounded || isInWater);
		if (!flag)
		{
			flag = GlobalData.autoJump && !canAutoSwing && !isInWater && isGrounded;
		}
		bool flag2 = false;
		if (StepHeight > 0.1f && flag && (!Mathf.Approximately(x, num) || !Mathf.Approximately(z, num3)))
		{
			AABB aABB2 = aABB.copy();
			collidingAABBs = PhysicsHelper.GetCollidingAABBs(this, aABB2.Offset(Mathf.Approximately(x, num) ? 0f : num, StepHeight + 0.01f, Mathf.Approximately(z, num3) ? 0f : num3), false, true, CollideLayer.All);
			if (collidingAABBs.Count == 0)
			{
				velocity.y = jumpSpeed;
				flag2 = true;
			}
		}
		nextPosition = aabb.getPos();
		isCollidedHorizontally = !Mathf.Approximately(num, x) || !Mathf.Approximately(num3, z);
		isCollidedVertically = !Mathf.Approximately(num2, y);
		isGrounded = !Mathf.Approximately(num2, y) && num2 < 0f;
		Vector3i vector3i = (Vector3i)nextPosition;
		vector3i.x += MonoInstance<World>.instance.centerAxis.x;
		vector3i.z += MonoInstance<World>.instance.centerAxis.z;
		if (isCollidedVertically && MonoInstance<World>.instance.map.IsBlockExist(vector3i.x, vector3i.y - 1, vector3i.z) && MonoInstance<World>.instance.map.GetBlockType(vector3i.x, vector3i.y - 1, vector3i.z) == BlockType.Cactus)
		{
			OnDamage(DamageType.Cactus, 1f);
		}
		if (!Mathf.Approximately(x, num))
		{
			velocity.x = 0f;
			if (x > 0f && MonoInstance<World>.instance.map.IsBlockExist(vector3i.x + 1, vector3i.y, vector3i.z) && MonoInstance<World>.instance.map.GetBlockType(vector3i.x + 1, vector3i.y, vector3i.z) == BlockType.Cactus)
			{
				OnDamage(DamageType.Cactus, 1f);
			}
			else if (x <= 0f && MonoInstance<World>.instance.map.IsBlockExist(vector3i.x - 1, vector3i.y, vector3i.z) && MonoInstance<World>.instance.map.GetBlockType(vector3i.x - 1, vector3i.y, vector3i.z) == BlockType.Cactus)
			{
				OnDamage(DamageType.Cactus, 1f);
			}
		}
		if (!Mathf.Approximately(y, num2) && !flag2)
		{
			velocity.y = 0f;
		}
		if (!Mathf.Approximately(z, num3))
		{
			velocity.z = 0f;
			if (z > 0f && MonoInstance<World>.instance.map.IsBlockExist(vector3i.x, vector3i.y, vector3i.z + 1) && MonoInstance<World>.instance.map.GetBlockType(vector3i.x, vector3i.y, vector3i.z + 1) == BlockType.Cactus)
			{
				OnDamage(DamageType.Cactus, 1f);
			}
			else if (z <= 0f && MonoInstance<World>.instance.map.IsBlockExist(vector3i.x, vector3i.y, vector3i.z - 1) && MonoInstance<World>.instance.map.GetBlockType(vector3i.x, vector3i.y, vector3i.z - 1) == BlockType.Cactus)
			{
				OnDamage(DamageType.Cactus, 1f);
			}
		}
		if (flag2)
		{
			isGrounded = false;
		}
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
			if (entity.weight > weight)
			{
				continue;
			}
			Vector3 vector = entity.pos - pos;
			if (vector == Vector3.zero)
			{
				vector.x = 0.01f;
			}
			float magnitude = vector.magnitude;
			float num = Mathf.Clamp(1f / magnitude, 1f, 5f);
			Entity entity2 = entity;
			entity2.pushVelocity += vector.normalized * 1.2f * num;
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
		aabb.TranslateEntityBB(pos);
		lastPosition = pos;
	}

	public void Transport(Vector3 newPos)
	{
		Vector3 vector = pos;
		aabb.Offset(newPos.x - vector.x, newPos.y - vector.y, newPos.z - vector.z);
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

	protected void RefreshAABB()
	{
		Vector3 vector = pos;
		Vector3 vector2 = base.transform.forward;
		Vector3 vector3 = base.transform.right;
		Vector3 vector4 = vector - vector3 * (Width * 0.5f) + vector2 * (length * 0.5f);
		Vector3 vector5 = vector + vector3 * (Width * 0.5f) + vector2 * (length * 0.5f);
		Vector3 vector6 = vector - vector3 * (Width * 0.5f) - vector2 * (length * 0.5f);
		Vector3 vector7 = vector + vector3 * (Width * 0.5f) - vector2 * (length * 0.5f);
		float minX = vector4.x;
		if (minX > vector5.x)
		{
			minX = vector5.x;
		}
		if (minX > vector6.x)
		{
			minX = vector6.x;
		}
		if (minX > vector7.x)
		{
			minX = vector7.x;
		}
		float minZ = vector4.z;
		if (minZ > vector5.z)
		{
			minZ = vector5.z;
		}
		if (minZ > vector6.z)
		{
			minZ = vector6.z;
		}
		if (minZ > vector7.z)
		{
			minZ = vector7.z;
		}
		float maxX = vector4.x;
		if (maxX < vector5.x)
		{
			maxX = vector5.x;
		}
		if (maxX < vector6.x)
		{
			maxX = vector6.x;
		}
		if (maxX < vector7.x)
		{
			maxX = vector7.x;
		}
		float maxZ = vector4.z;
		if (maxZ < vector5.z)
		{
			maxZ = vector5.z;
		}
		if (maxZ < vector6.z)
		{
			maxZ = vector6.z;
		}
		if (maxZ < vector7.z)
		{
			maxZ = vector7.z;
		}
		aabb.MinX = minX;
		aabb.MaxX = maxX;
		aabb.MinZ = minZ;
		aabb.MaxZ = maxZ;
	}
}
