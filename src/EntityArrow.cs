/*
 * Simulates a fired arrow and lets the player pick it up afterwards. Reset prepares per-flight
 * state, and Update runs each frame. While not hit, the arrow flies along its facing, eases toward
 * a tilted target rotation and gains downward speed. Once hit, it waits for the player to come
 * near, then is pulled into the player's box and added to the item package as one item of id.
 * Create rebuilds an arrow from saved NBT by queuing a request with ProjectileFactory, and Recycle
 * hands the arrow back to that factory.
 */
using System;
using LibNbt.Tags;
using UnityEngine;
using Random = UnityEngine.Random;

public class EntityArrow : EntityProjectile
{
	public int id;
	private bool hasCollected;
	/// <summary>
	/// Downward speed built up while flying, added to velocity.y each frame; Reset sets it back to
	/// 0.
	/// </summary>
	private float gravitySpeedAcculate;
	private Entity entityPlayer;

	/// <summary>
	/// Set in Reset from targetRot's Euler angles passed through SetX(90f); Update eases targetRot
	/// toward it.
	/// </summary>
	Quaternion finalRot;

	public EntityArrow()
	{
	}

	public override void Reset()
	{
		hasCollected = false;
		gravitySpeedAcculate = 0;
		entityPlayer = MonoInstance<World>.instance.player;

		// finalRot is computed after base.Reset, so it reads targetRot as the base reset leaves
		// it.
		base.Reset();

		var v = targetRot.eulerAngles;
		finalRot = Quaternion.Euler(v.SetX(90f));
	}

	protected void Update()
	{
		if (GetDistanceFromPlayer() > 128f)
		{
			Recycle(true);
			return;
		}

		var dt = Time.deltaTime;
		// Caps the step at 0.06 s so a long frame can't overshoot; at 0.2 s, dt * 10 would be 2
		// and the lerps below would pass their targets.
		if (dt > 0.06f)
			dt = 0.06f;

		// pos is shifted by the world's centerAxis on x and z before the map lookup; if the map
		// reports no block there, the arrow is recycled.
		Vector3i blockWorldPos = pos;
		blockWorldPos.x += MonoInstance<World>.instance.centerAxis.x;
		blockWorldPos.z += MonoInstance<World>.instance.centerAxis.z;

		if(!MonoInstance<World>.instance.map.IsBlockExist(blockWorldPos.x, blockWorldPos.y, blockWorldPos.z))
		{
			Recycle(true);
			return;
		}

		if (isHitted)
		{
			if (!hasCollected)
			{
				// First stage after a hit: the pull toward the player begins only once the player
				// is within 2 units.
				if(Vector3.Distance(entityPlayer.pos, pos) < 2)
				{
					hasCollected = true;
				}
			}
			else
			{
				// Each frame the arrow covers dt * 10 of the remaining gap to the player's box
				// centre, so it slows as it closes in.
				pos = Vector3.Lerp(pos, entityPlayer.aabb.center, dt * 10);
				if (entityPlayer.aabb.IsVec3Inside(pos))
				{
					MonoInstance<World>.instance.itemPackage.AddItem(id, 1, -1);
					MonoInstance<GameSceneController>.instance.uiPlaying.RefreshShortPackage();
					Recycle(true);

					MonoInstance<AudioManager>.instance.PlayPickUpAudio();
				}
			}
			
			return;

		}
		else
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, dt * 10);

			// The turn rate is Lerp(3, 0.1, speed / 20): 3 at rest, 1.55 at speed 10, and 0.1 at
			// 20 or more, so slow arrows tip over sooner.
			targetRot = Quaternion.Lerp(targetRot, finalRot, Time.deltaTime * Mathf.Lerp(3f, 0.1f, velocity.magnitude/ 20));

			// Velocity is rebuilt from facing and moveSpeed every frame, so gravity persists only
			// through gravitySpeedAcculate, which drops by 1.96 per second (about -1.96 after 1
			// s).
			velocity = transform.forward * moveSpeed;
			gravitySpeedAcculate -= 0.98f * dt * 2;
			velocity.y += gravitySpeedAcculate;

			base.Update();
		}
	}

	public override void Create(NbtCompound entityCompound)
	{
		var pos = new Vector3(entityCompound.Get<NbtFloat>("x").Value, entityCompound.Get<NbtFloat>("y").Value,
			entityCompound.Get<NbtFloat>("z").Value);

		var oldCenterAxis = Vector3i.Zero;
		try
		{
			// cx and cz are optional: any exception while reading them leaves the centre axis at
			// zero.
			oldCenterAxis = new Vector3i(entityCompound.Get<NbtInt>("cx").Value, 0, entityCompound.Get<NbtInt>("cz").Value);
		}
		catch
		{
		}

		var rot = new Quaternion(entityCompound.Get<NbtFloat>("rotX").Value, entityCompound.Get<NbtFloat>("rotY").Value,
			entityCompound.Get<NbtFloat>("rotZ").Value, entityCompound.Get<NbtFloat>("rotW").Value);

		var sourcePos = new Vector3(entityCompound.Get<NbtFloat>("sX").Value, entityCompound.Get<NbtFloat>("sY").Value,
			entityCompound.Get<NbtFloat>("sZ").Value);

		// No arrow is set up here; the factory gets a request carrying the saved values, with 0 as
		// the final argument.
		MonoInstance<ProjectileFactory>.instance.AddCreateRequest(new ProjectileCreateRequest(projectileType, pos, rot,
			entityCompound.Get<NbtFloat>("speed").Value,
			entityCompound.Get<NbtFloat>("damage").Value, (CollideLayer) entityCompound.Get<NbtInt>("layer").Value, sourcePos, oldCenterAxis,0));
	}

	public override void Recycle(bool removeFromChunk = false)
	{
		// Clears the saved chunk only when asked, then queues the arrow for recycling instead of
		// recycling it at once.
		if (removeFromChunk)
		{
			ResetSavedChunk();
		}

		MonoInstance<ProjectileFactory>.instance.AddRecycleRequest(this);
	}
}
