/*
 * MoveEntity tests the box moved by the whole step against targetCollideLayer. When nothing is
 * hit, the projectile advances; otherwise it stays where it was, stops, marks itself as hit and
 * damages the first entity among the hits. Once hit, it no longer moves until Reset clears the
 * flag, which lets a pooled projectile fly again. GetNbtData stores what is needed to recreate it.
 */
using System.Collections.Generic;
using LibNbt.Tags;
using UnityEngine;

// Base of the arrows and magics that ProjectileFactory pools: flies without gravity (the subclasses steer
// velocity) and stops at the first block or entity of targetCollideLayer, which it damages.
public class EntityProjectile : Entity
{
	public ProjectileType projectileType;

	[HideInInspector]
	public float damage;

	[HideInInspector]
	public int buffLevel;

	[HideInInspector]
	public CollideLayer targetCollideLayer;

	[HideInInspector]
	public Vector3 sourcePos;

	[HideInInspector]
	public Quaternion targetRot;

	[HideInInspector]
	public bool isHitted;

	protected override void StartInternal()
	{
		base.StartInternal();
		// Set after base.StartInternal so that its value overrides whatever the base sets.
		isGravity = false;
	}

	public override void Reset()
	{
		base.Reset();
		// Pooled projectiles are reused, so the hit flag must be cleared.
		isHitted = false;
	}

	public override void MoveEntity(float x, float y, float z)
	{
		if (isHitted)
		{
			// After a hit it stays where it stopped.
			nextPosition = aabb.getPos();
			return;
		}
		List<PhysicsHelper.CollideInfo> hits = PhysicsHelper.GetCollidingAABBs(this, aabb.AddCoord(x, y, z), true, true, targetCollideLayer);
		if (hits.Count == 0)
		{
			aabb.Offset(x, y, z);
			nextPosition = aabb.getPos();
			return;
		}
		isHitted = true;
		velocity = Vector3.zero;
		// It stays at the position before the step, not at the point of contact.
		nextPosition = aabb.getPos();
		for (int i = 0; i < hits.Count; i++)
		{
			// Only the first entity in the list is damaged; blocks stop the projectile without
			// taking damage.
			if (!hits[i].blockEntityUnion.IsBlock())
			{
				hits[i].blockEntityUnion.entity.OnDamage(GetDamageType(), damage, buffLevel);
				break;
			}
		}
		OnPostHit();
	}

	private DamageType GetDamageType()
	{
		if (projectileType == ProjectileType.Fireball)
		{
			// Fireballs and ice lances add their buff flag to Entity damage, so armour still
			// lowers the hit.
			return DamageType.Entity | DamageType.Burning;
		}
		if (projectileType == ProjectileType.IceLance)
		{
			return DamageType.Entity | DamageType.Frozen;
		}
		return DamageType.Entity;
	}

	protected virtual void OnPostHit()
	{
	}

	public virtual void OnPostRecycle()
	{
	}

	public float GetDistanceFromPlayer()
	{
		Vector3 playerPos = MonoInstance<World>.instance.player.pos;
		// The larger of the x and z gaps, ignoring height: gaps of 3 and -5 give 5.
		return Mathf.Max(Mathf.Abs(pos.x - playerPos.x), Mathf.Abs(pos.z - playerPos.z));
	}

	// the fields EntityMagic.Create and EntityArrow.Create read back
	public override NbtCompound GetNbtData()
	{
		NbtCompound data = new NbtCompound();
		data.Tags.Add(new NbtInt("id", entityID));
		data.Tags.Add(new NbtFloat("x", lastPosition.x));
		data.Tags.Add(new NbtFloat("y", lastPosition.y));
		data.Tags.Add(new NbtFloat("z", lastPosition.z));
		// Positions are relative to the world's center axis, so the axis is saved beside them.
		data.Tags.Add(new NbtInt("cx", MonoInstance<World>.instance.oldCenterAxis.x));
		data.Tags.Add(new NbtInt("cz", MonoInstance<World>.instance.oldCenterAxis.z));
		// The rotation is saved as its four quaternion components.
		data.Tags.Add(new NbtFloat("rotX", lastRotation.x));
		data.Tags.Add(new NbtFloat("rotY", lastRotation.y));
		data.Tags.Add(new NbtFloat("rotZ", lastRotation.z));
		data.Tags.Add(new NbtFloat("rotW", lastRotation.w));
		data.Tags.Add(new NbtFloat("sX", sourcePos.x));
		data.Tags.Add(new NbtFloat("sY", sourcePos.y));
		data.Tags.Add(new NbtFloat("sZ", sourcePos.z));
		data.Tags.Add(new NbtFloat("speed", moveSpeed));
		data.Tags.Add(new NbtFloat("damage", damage));
		data.Tags.Add(new NbtInt("layer", (int)targetCollideLayer));
		data.Tags.Add(new NbtInt("buffLevel", buffLevel));
		return data;
	}
}
