using UnityEngine;

public class EntityMagic : EntityProjectile
{
    public ParticleSystem trailPariticle;
    public SimpleEffectType explorationEffect;

    public float maxDistance;
    private float sqrMaxDistance;

	protected override void StartInternal()
	{
		base.StartInternal();
        
        // Cached once so Update can compare against sqrMagnitude without a square root. For
        // example, 20 becomes 400. Later changes to maxDistance are not picked up.
        sqrMaxDistance = maxDistance * maxDistance;
	}
            
    public override void Reset()
    {
        // Restarted on reuse because OnPostRecycle stops it.
        if (particleSystem != null)
        {
            particleSystem.Play();
        }
        base.Reset();
    }

	protected void Update()
	{
        // unload entity if too far away
        if ((pos - sourcePos).sqrMagnitude > sqrMaxDistance)
        {
            Recycle(true);
            return;
        }

        // unload entity if index is wrong.
        Vector3i posi = pos;
        posi.x += World.instance.centerAxis.x;
        posi.z += World.instance.centerAxis.z;
        if (!World.instance.map.IsBlockExist(posi.x, posi.y, posi.z))
		{
			Recycle(true);
			return;
		}

		if(isHitted)
		{
			Recycle(true);
			return;
		}

		// The projectile turns gradually toward targetRot and velocity follows its forward axis,
		// so a homing shot curves rather than snapping.
		transform.rotation = Quaternion.Lerp(transform.rotation, 
			targetRot, Time.deltaTime * 2);

		velocity = transform.forward * moveSpeed;

		base.Update();
	}

    #region serialize
    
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
	/// "sX" : source position x
	/// "sY" : source position y
	/// "sZ" : source position z
	/// "speed" : moveSpeed
	/// "damage" : damage
	/// "layer" : enemy layer
	/// "buffLevel": buff level
	/// </summary>
	/// <param name="entityCompound">tag data.</param>
	public override void Create(LibNbt.Tags.NbtCompound entityCompound)
	{
        Vector3 pos = new Vector3(entityCompound.Get<LibNbt.Tags.NbtFloat>("x").Value,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("y").Value,
				entityCompound.Get<LibNbt.Tags.NbtFloat>("z").Value);

		Vector3i oldCenterAxis = Vector3i.Zero;
		// If "cx"/"cz" cannot be read, the center axis stays zero instead of aborting the load.
		try
		{
            oldCenterAxis = new Vector3i(entityCompound.Get<LibNbt.Tags.NbtInt>("cx").Value,
				0, entityCompound.Get<LibNbt.Tags.NbtInt>("cz").Value);
		}
		catch
		{

		}

		Quaternion rot = new Quaternion(
			entityCompound.Get<LibNbt.Tags.NbtFloat>("rotX").Value,
            entityCompound.Get<LibNbt.Tags.NbtFloat>("rotY").Value,
        	entityCompound.Get<LibNbt.Tags.NbtFloat>("rotZ").Value,
			entityCompound.Get<LibNbt.Tags.NbtFloat>("rotW").Value);

		Vector3 sourcePos = new Vector3(
			entityCompound.Get<LibNbt.Tags.NbtFloat>("sX").Value,
            entityCompound.Get<LibNbt.Tags.NbtFloat>("sY").Value,
			entityCompound.Get<LibNbt.Tags.NbtFloat>("sZ").Value);

		// The projectile is not rebuilt here. A request is queued with the factory, and "id" is
		// never read.
		ProjectileFactory.instance.AddCreateRequest(new ProjectileCreateRequest(projectileType,
			pos,
			rot,
			entityCompound.Get<LibNbt.Tags.NbtFloat>("speed").Value,
			entityCompound.Get<LibNbt.Tags.NbtFloat>("damage").Value,
			(Entity.CollideLayer)entityCompound.Get<LibNbt.Tags.NbtInt>("layer").Value,
			sourcePos,
			oldCenterAxis,
			entityCompound.Get<LibNbt.Tags.NbtInt>("buffLevel").Value));
	}

    #endregion

	public override void Recycle(bool removeFromChunk = false)
	{
        if (removeFromChunk)
        {
            ResetSavedChunk();
        }
        ProjectileFactory.instance.AddRecycleRequest(this);
	}
    
	protected override void OnPostHit()
	{
        AudioManager.instance.PlayMagicHit(projectileType);
        if (explorationEffect != SimpleEffectType.None)
        {
            SimpleEffectPool.instance.CreateSimple(explorationEffect, transform);
        }
    }

    public override void OnPostRecycle()
    {
        if (particleSystem != null)
        {
            particleSystem.Stop();
        }
        if (trailPariticle != null)
        {
            trailPariticle.Stop();
            // Cleared as well as stopped so a pooled instance does not show old trail segments
            // when reused.
            trailPariticle.Clear();
        }
    }
}
