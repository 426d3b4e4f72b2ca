/*
 * A dropped stack of one item (id, amount, durability) that falls under gravity, spins, and can be
 * picked up by the player. Reset stores the current game time in timeFlag, and the pickup delay,
 * the despawn timer and the switch in vertical collision handling are all measured from it.
 * Collect works in two stages: it marks the item once the player is close and the capacity check
 * passes, then pulls it into the player's box and adds it to the package. Any amount left over is
 * rethrown. GetNbtData and Create save and restore the stack through FallObjectController, and
 * Recycle returns the item to that controller.
 */
using System;
using LibNbt.Tags;
using UnityEngine;
using Random = UnityEngine.Random;

public class EntityFallObject : Entity
{
	/// <summary>
	/// Seconds after Reset before Collect does anything.
	/// </summary>
	private const float COLLECT_COOL_TIME = 1f;

    /// <summary>
    /// Seconds an uncollected item may lie outside the tutorial before it is recycled.
    /// </summary>
    private const float RECYLE_TIME = 300;

    public int itemID;

	public int amount;

	public int durability;



    public Animation animRoot;

	/// <summary>
	/// Collect dereferences this on every update, so it must be assigned.
	/// </summary>
	public EntityPlayer entityPlayer;

	/// <summary>
	/// When true, the item is being pulled to the player, and IsStaticEntity returns true.
	/// </summary>
	public bool hasCollected;

	public MeshFilter modelMeshFilter;
    /// <summary>
    /// TimeManager time at the last Reset; every timer in this class counts from it.
    /// </summary>
    float timeFlag;

    public EntityFallObject()
	{
	}

	protected override void StartInternal()
	{
		base.StartInternal();
		animRoot.Play();
	}

	public override void Reset()
	{
		base.Reset();
		hasCollected = false;
		isGravity = true;
		timeFlag = MonoInstance<TimeManager>.instance.time;
    }

	protected override void UpdateInternal()
	{
		if(isGrounded)
		{
			velocity.x = velocity.z = 0;
		}

		// Spins the model at 90 degrees per second around Y.
		animRoot.transform.localEulerAngles += new Vector3(0, 90f, 0) *Time.deltaTime;

		

        Collect();
		UpdateSavedChunk();
	}

	public override void MoveEntity(float x, float y, float z)
	{
		var oldx = x;
		var oldy = y;
		var oldz = z;

		// Collisions are resolved one axis at a time (Y, then X, then Z), each clipped against
		// every box that overlaps the swept box and applied before the next axis.
		var collidingAABBs = PhysicsHelper.GetCollidingAABBs(this, aabb.AddCoord(x, y, z), false, true, CollideLayer.All);

		for(int i = 0; i < collidingAABBs.Count; i++)
        {
            // From 3 s after Reset, the vertical clip uses CalculateYOffsetFloatUp instead of
            // CalculateYOffset.
            if (MonoInstance<TimeManager>.instance.time - timeFlag > 3)
            {
                y = collidingAABBs[i].aabb.CalculateYOffsetFloatUp( aabb, y);
            }
            else
            {
                y = collidingAABBs[i].aabb.CalculateYOffset(aabb, y);

            }
        }

        aabb.Offset(0f, y, 0f);

		// The loop is skipped once x reaches 0; the Z loop below works the same way.
		for(int j = 0; j < collidingAABBs.Count && x != 0f; j++)
		{
			x = collidingAABBs[j].aabb.CalculateXOffset(aabb, x);
		}

		aabb.Offset(x, 0f, 0f);

		for(int k = 0; k < collidingAABBs.Count && z != 0f; k++)
		{
			z = collidingAABBs[k].aabb.CalculateZOffset(aabb, z);
		}

		aabb.Offset(0f, 0f, z);

		nextPosition = aabb.getPos();
		// Horizontal collision means x or z was clipped; vertical means y was clipped. Grounded
		// holds only when y was clipped while moving down.
		isCollidedHorizontally = ((Mathf.Approximately(oldx, x) && Mathf.Approximately(oldz, z)) ? false : true);
		isCollidedVertically = ((Mathf.Approximately(oldy, y) == false) ? true : false);
		isGrounded = ((Mathf.Approximately(oldy, y) == false && oldy < 0.0) ?  true : false);
	}

	protected void Collect()
	{
        if (MonoInstance<TimeManager>.instance.time - timeFlag < COLLECT_COOL_TIME)
            return;

		// A dead player clears the pull stage, so the item stops following.
		if(entityPlayer.IsDead)
		{
			hasCollected = false;
			return;
		}

		if(!hasCollected)
		{
            // Recycle only queues a request, so the distance check below still runs this frame.
            if (MonoInstance<TimeManager>.instance.time - timeFlag > RECYLE_TIME && !MonoInstance<World>.instance.isTutorial)
            {
                Recycle(true);
            }

            // The pull starts only when the player is within 2 units and the capacity check
            // returns less than amount.
            if (Vector3.Distance(entityPlayer.pos, pos) < 2 && MonoInstance<World>.instance.itemPackage.CheckPackageCapacityForAddItem(itemID, amount) < amount)
			{
				hasCollected = true;
			}
		}
		else
		{
			pos = Vector3.Lerp(pos, entityPlayer.aabb.center, Time.deltaTime * 10);
			if (entityPlayer.aabb.IsVec3Inside(pos))
			{
				// If rest is at least amount, the item is recycled; otherwise amount is reduced by
				// rest and the item is rethrown. For example, amount 10 with rest 4 leaves 6.
				var rest = MonoInstance<World>.instance.itemPackage.AddItem(itemID, amount, durability);

				if(rest >= amount)
				{
					Recycle(true);
				}
				else
				{
					// Reset runs first and restarts timeFlag, so the rethrown item waits out the 1
					// s pickup delay again.
					Reset();
					amount -= rest;
					MonoInstance<FallObjectController>.instance.RethrowFallObject(this);
				}

				MonoInstance<AudioManager>.instance.PlayPickUpAudio();
				MonoInstance<GameSceneController>.instance.uiPlaying.RefreshShortPackage();
				MonoInstance<GameSceneController>.instance.uiPlaying.ResetSelectItem();
			}
		}
	}

	public override bool IsStaticEntity()
	{
		return hasCollected;
	}

	public override NbtCompound GetNbtData()
	{
		var nbtCompound = new NbtCompound();

		nbtCompound.Tags.Add(new NbtInt("id", entityID));
		// Saves lastPosition rather than pos, plus the world's current oldCenterAxis as cx and cz
		// for Create to read back.
		nbtCompound.Tags.Add(new NbtFloat("x", lastPosition.x));
		nbtCompound.Tags.Add(new NbtFloat("y", lastPosition.y));
		nbtCompound.Tags.Add(new NbtFloat("z", lastPosition.z));

		nbtCompound.Tags.Add(new NbtInt("cx", MonoInstance<World>.instance.oldCenterAxis.x));
		nbtCompound.Tags.Add(new NbtInt("cz", MonoInstance<World>.instance.oldCenterAxis.z));

		nbtCompound.Tags.Add(new NbtInt("itemID", itemID));
		nbtCompound.Tags.Add(new NbtInt("amount", amount));
		nbtCompound.Tags.Add(new NbtInt("durability", durability));

		return nbtCompound;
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

		// The stack is not set up on this instance; the controller gets a request built from the
		// saved values.
		MonoInstance<FallObjectController>.instance.AddCreateRequest(new FallObjectCreateRequest(
			pos,
			entityCompound.Get<NbtInt>("itemID").Value,
			entityCompound.Get<NbtInt>("amount").Value,
			entityCompound.Get<NbtInt>("durability").Value,
			oldCenterAxis
		));
	}

	public override void Recycle(bool removeFromChunk = false)
    {
		// Clears the saved chunk only when asked, then queues the item for recycling.
		if(removeFromChunk)
		{
			ResetSavedChunk();
		}

		MonoInstance<FallObjectController>.instance.AddRecycleRequest(this);
	}
}
