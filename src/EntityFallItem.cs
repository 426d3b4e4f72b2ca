/*
 * A dropped item that turns its model toward the main camera instead of spinning. Each update it
 * stops sliding on the ground, then runs the shared pickup logic and chunk bookkeeping.
 */
using LibNbt.Tags;
using UnityEngine;

public class EntityFallItem : EntityFallObject
{
	private Transform cameraTr;

	public EntityFallItem()
	{
	}

	protected override void StartInternal()
	{
		base.StartInternal();
		// The camera transform is cached at start; UpdateInternal relies on it being set.
		cameraTr = Camera.main.transform;
	}

	protected override void UpdateInternal()
	{
		animRoot.transform.LookAt(cameraTr);

		if(isGrounded)
		{
			velocity.x = velocity.z = 0;
		}

		Collect();
		UpdateSavedChunk();
	}

	public override bool IsStaticEntity()
	{
		return hasCollected;
	}
}
