using System.Collections.Generic;
using UnityEngine;

public class ProjectileCreateRequest {

	public ProjectileType type;
	public Vector3 position;
	public Quaternion rotation;
	public float speed;
	public float damage;
	public int buffLevel;
	public Entity.CollideLayer targetCollideLayer;
	public Vector3 sourcePos;
	public Vector3i centerAxis;
	public bool checkAxis;

	public ProjectileCreateRequest(ProjectileType type, Vector3 pos, Quaternion rot, float speed, float damage, Entity.CollideLayer targetCollideLayer, Vector3 sourcePos, int buffLevel = 0) {
		this.type = type;
		this.position = pos;
		this.rotation = rot;
		this.speed = speed;
		this.damage = damage;
		this.targetCollideLayer = targetCollideLayer;
		this.sourcePos = sourcePos;
		this.buffLevel = buffLevel;
		// This constructor leaves centerAxis at its default and disables the center shift.
		this.checkAxis = false;
	}

	public ProjectileCreateRequest(ProjectileType type, Vector3 pos, Quaternion rot, float speed, float damage, Entity.CollideLayer targetCollideLayer, Vector3 sourcePos, Vector3i centerAxis, int buffLevel = 0) {
		this.type = type;
		this.position = pos;
		this.rotation = rot;
		this.speed = speed;
		this.damage = damage;
		this.targetCollideLayer = targetCollideLayer;
		this.sourcePos = sourcePos;
		this.buffLevel = buffLevel;
		this.centerAxis = centerAxis;
		// centerAxis is applied in Create only because this flag is set.
		this.checkAxis = true;
	}
}

public class ProjectileFactory : MonoInstance<ProjectileFactory>
{
	/// <summary>
	/// Type count of the projectile. DO NOT modify this const unless you know what you are doing.
	/// </summary>
	private const int PROJECTILE_TYPE_COUNT = 9;
	public GameObject[] projectilePrefabs;

	private Queue<ProjectileCreateRequest> createRequest;
	private Queue<EntityProjectile> recycleRequest;

	private List<GameObject>[] usingOjs = new List<GameObject>[PROJECTILE_TYPE_COUNT];
	private List<GameObject>[] storedOjs = new List<GameObject>[PROJECTILE_TYPE_COUNT];

	void Awake()
	{
		base.Awake ();
		for(int i=0; i<PROJECTILE_TYPE_COUNT; ++i) {
			usingOjs[i] = new List<GameObject>();
			storedOjs[i] = new List<GameObject>();
		}
		createRequest = new Queue<ProjectileCreateRequest> ();
		recycleRequest = new Queue<EntityProjectile> ();
	}

	// Update is called once per frame
	private void Update ()
	{
		// remove entity
		lock (recycleRequest) {
			while (recycleRequest.Count > 0) {
				Recycle (recycleRequest.Dequeue ());
			}
		}
		// add new entity
		lock (createRequest) {
			while (createRequest.Count > 0) {
				ProjectileCreateRequest request = createRequest.Dequeue ();
				// The request holds one rotation, used both as the spawn rotation and as
				// targetRot.
				this.Create (request.type, request.position, request.rotation, request.rotation, request.speed, request.damage, request.targetCollideLayer, request.sourcePos, request.checkAxis, request.centerAxis, request.buffLevel);
			}
		}
	}

	public GameObject Create(ProjectileType type, Vector3 pos, Quaternion rot, Quaternion targetRot, float speed, float damage, Entity.CollideLayer collideLayer, Vector3 sourcePos, int buffLevel=0)
	{
		GameObject projectile = null;
		int typeInt = (int)type;
		GameObject prefab = projectilePrefabs [typeInt];
		if (storedOjs[typeInt].Count == 0) {
			projectile = Instantiate (prefab) as GameObject;
		}
		else {
			// Pooled objects are taken from the front; a reused object keeps its old transform
			// until it is set below.
			projectile = storedOjs[typeInt] [0];
			storedOjs[typeInt].RemoveAt (0);
		}
		projectile.transform.position = pos;
		projectile.transform.rotation = rot;
		projectile.transform.parent = transform;

		EntityProjectile entityProjectile = projectile.GetComponent<EntityProjectile> ();
		entityProjectile.damage = damage;
		entityProjectile.moveSpeed = speed;
		entityProjectile.targetRot = targetRot;
		entityProjectile.buffLevel = buffLevel;
		entityProjectile.targetCollideLayer = collideLayer;
		entityProjectile.sourcePos = sourcePos;
		// All fields are set before Reset, and the object is activated only after it.
		entityProjectile.Reset ();
		projectile.SetActiveRecursively (true);
		usingOjs [typeInt].Add (projectile);
		return projectile;
	}

	/// <summary>
	/// Create the specified projectile with check axis calibration.
	/// </summary>
	/// <returns>The required object.</returns>
	/// <param name="type">Type of Projectile.</param>
	/// <param name="pos">Position.</param>
	/// <param name="rot">Rot.</param>
	/// <param name="targetRot">Target rot.</param>
	/// <param name="speed">Speed of projectile.</param>
	/// <param name="damage">Damage that projectile gives.</param>
	/// <param name="collideLayer">The layer that projectile can collide with.</param>
	/// <param name="sourcePos">Position where projectile be fired.</param>
	/// <param name="checkAxis">Usually true. If false, just like use the original Create method above.</param>
	/// <param name="centerAxis">Center axis of Chunk.</param>
	/// <param name="buffLevel">Buff level.</param>
	public GameObject Create(ProjectileType type, Vector3 pos, Quaternion rot, Quaternion targetRot, float speed, float damage, Entity.CollideLayer collideLayer, Vector3 sourcePos, bool checkAxis, Vector3i centerAxis, int buffLevel=0) {
		if (checkAxis) {
			// calculate position
			// pull to zero then add center
			centerAxis -= MonoInstance<World>.instance.centerAxis;
			pos = new Vector3(pos.x + centerAxis.x, pos.y, pos.z + centerAxis.z);
			sourcePos = new Vector3(sourcePos.x + centerAxis.x, sourcePos.y, sourcePos.z + centerAxis.z);
		}
		return Create (type, pos, rot, targetRot, speed, damage, collideLayer, sourcePos, buffLevel);
	}

	public void Recycle(EntityProjectile projectile) {
		// The type comes from the entity itself, so it must equal the type it was created with, or
		// the object is moved between the wrong lists.
		int typeInt = (int)projectile.projectileType;
		usingOjs [typeInt].Remove (projectile.gameObject);
		storedOjs [typeInt].Add (projectile.gameObject);
		projectile.gameObject.SetActiveRecursively(false);
		projectile.OnPostRecycle ();
	}

	public void AddCreateRequest(ProjectileCreateRequest request) {
		lock (createRequest) {
			createRequest.Enqueue(request);
		}
	}
	
	public void AddRecycleRequest(EntityProjectile entity) {
		lock (recycleRequest) {
			recycleRequest.Enqueue(entity);
		}
	}

	/// <summary>
	/// Recycles all unused objects.
	/// </summary>
	public void RecycleAllUnused() {
		// Moves every in-use projectile to storage; unlike Recycle, OnPostRecycle is not called.
		for (int i=0; i<usingOjs.Length; ++i) {
			for(int j=0; j<usingOjs[i].Count; ++j) {
				usingOjs[i] [j].SetActiveRecursively (false);
				storedOjs[i].Add (usingOjs[i] [j]);
			}
			usingOjs[i].Clear ();
		}
	}
}
