/*
 * Pools falling item objects, the pickups shown as either a flat plane or a block mesh, and hands
 * them out and takes them back. Each kind has a stored list of inactive objects ready for reuse
 * and a using list of live ones, and an object moves between the two as it is created and
 * recycled. PrepareObject picks the kind from the item's UV index and block range and fills in the
 * shared fields. The public CreateFallObject and DropoutItem variants then set the position or
 * throw velocity, reset the object and activate it. Requests queued under a lock are drained in
 * Update, with recycles applied before creates.
 */
using System.Collections.Generic;
using UnityEngine;
public class FallObjectController : MonoInstance<FallObjectController>
{
	public GameObject prefabFallObjectBlock;
	/// <summary>
	/// The _prefab fall object plane.
	/// </summary>
	public GameObject prefabFallObjectPlane;
	public Transform playerHandTr;

	/// <summary>
	/// Filled by AddCreateRequest and drained by Update under a lock on the queue itself, so
	/// requests can be posted outside Update and take effect on the next frame.
	/// </summary>
	private Queue<FallObjectCreateRequest> createRequest;
	private Queue<EntityFallObject> recycleRequest;

	/// <summary>
	/// Live block objects, which move back to storedFallObjectBlocks through Recycle or
	/// RecycleAllUnused.
	/// </summary>
	public List<EntityFallObject> usingFallObjectBlocks = new List<EntityFallObject>();
	public List<EntityFallObject> storedFallObjectBlocks = new List<EntityFallObject>();

	public List<EntityFallObject> usingFallObjectPlanes = new List<EntityFallObject>();
	public List<EntityFallObject> storedFallObjectPlanes = new List<EntityFallObject>();

	void Awake()
	{
		base.Awake ();
		createRequest = new Queue<FallObjectCreateRequest> ();
		recycleRequest = new Queue<EntityFallObject> ();
	}

	// Update is called once per frame
	private void Update ()
	{
		// remove entity
		lock (recycleRequest) {
			// Recycles run first, so objects freed this frame are in the stored pools before the
			// creates below look for one to reuse.
			while (recycleRequest.Count > 0) {
				Recycle (recycleRequest.Dequeue ());
			}
		}
		// add new entity
		lock (createRequest) {
			while (createRequest.Count > 0) {
				FallObjectCreateRequest request = createRequest.Dequeue ();
				// Queued requests are never thrown; they land exactly at the requested position
				// after the optional center-axis shift.
				this.CreateFallObject (request.position, request.itemID, request.amount, request.durability, false, request.checkAxis, request.centerAxis);
			}
		}
	}

	private void GenBlockMesh(EntityFallObject blockFallObject, int id)
	{
		// The byte cast keeps only the low 8 bits of id, so 260 would build the mesh for block 4.
		MonoInstance<World>.instance.itemMeshGenerator.GenBlockMesh((BlockType)(byte)id, blockFallObject.modelMeshFilter);
	}

	private EntityFallObject CreateFallObjectBlock(int id)
	{
		EntityFallObject blockFallObject = null;
		if (storedFallObjectBlocks.Count == 0) {
			// create new
			GameObject go = Instantiate (prefabFallObjectBlock) as GameObject;
			// The prefab must carry an EntityFallObject component.
			blockFallObject = go.GetComponent<EntityFallObject> ();
			blockFallObject.itemID = id;
			go.transform.parent = transform;

			GenBlockMesh(blockFallObject, id);
		}
		else {
			// reuse
			blockFallObject = storedFallObjectBlocks [0];
			storedFallObjectBlocks.RemoveAt (0);
			// The mesh is rebuilt only when the reused object last showed a different item, which
			// saves a regeneration for repeated drops of the same item.
			if (blockFallObject.itemID != id) {
				blockFallObject.itemID = id;

				GenBlockMesh(blockFallObject, id);
			}
		}
		usingFallObjectBlocks.Add (blockFallObject);
		return blockFallObject;
	}

	private EntityFallObject CreateFallObjectPlane(int id)
	{
		EntityFallObject planeFallObject = null;
		if (storedFallObjectPlanes.Count == 0) {
			// create new
			GameObject go = Instantiate (prefabFallObjectPlane) as GameObject;
			planeFallObject = go.GetComponent<EntityFallObject> ();
			planeFallObject.itemID = id;
			MonoInstance<World>.instance.itemMeshGenerator.GenPlaneMesh(id, planeFallObject.modelMeshFilter, ItemMeshGenerator.PlaneType.Normal);
			go.transform.parent = transform;
		}
		else {
			// reuse
			planeFallObject = storedFallObjectPlanes [0];
			storedFallObjectPlanes.RemoveAt (0);
			if (planeFallObject.itemID != id) {
				planeFallObject.itemID = id;
				MonoInstance<World>.instance.itemMeshGenerator.GenPlaneMesh(id, planeFallObject.modelMeshFilter, ItemMeshGenerator.PlaneType.Normal);
			}
		}
		usingFallObjectPlanes.Add (planeFallObject);
		return planeFallObject;
	}

	private EntityFallObject PrepareObject(int id, int amount, int durability) {
		EntityFallObject fallObject = null;
		// A zero or negative amount creates nothing, and every caller then returns null as well.
		if (amount < 1)
			return fallObject;
        // The plane check comes first, so an item with a UV index of 0 or more becomes a plane
        // even when its id is below Block.MAX_COUNT. Recycle uses the same order, so an object
        // goes back to the pool it came from.
        if (MonoInstance<ItemMaterialController>.instance.itemUVIndex[id] >= 0)
        {
            fallObject = CreateFallObjectPlane(id);
        }
        else if (id < Block.MAX_COUNT)
        {
            fallObject = CreateFallObjectBlock(id);
        }
        else
        {
            Debug.Log("Invalid item: "+id);
            // Unknown ids still get a block object so the caller receives something, but
            // GenBlockMesh then runs with the byte-truncated id.
            fallObject = CreateFallObjectBlock(id);
        }
		
		if (fallObject == null)
			return fallObject;
		fallObject.entityPlayer = MonoInstance<World>.instance.player;
		fallObject.amount = amount;
		fallObject.durability = durability;
		return fallObject;
	}

    public EntityFallObject CreateFallObject(AABB aabbFrom, int id) {
        // A durability of -1 is passed for callers that give none.
        return CreateFallObject(aabbFrom, id , 1, -1);
    }

    public EntityFallObject CreateFallObject(AABB aabbFrom, int id, int amount) {
        return CreateFallObject(aabbFrom, id , amount, -1);
    }

	public EntityFallObject CreateFallObject(AABB aabbFrom, int id, int amount, int durability) {
		EntityFallObject fallObject = PrepareObject (id, amount, durability);
		if (fallObject == null)
			return fallObject;
		RandomFallObjectPosAndThrow (aabbFrom, fallObject);
		// Reset runs after the position and velocity are set and before activation, the same order
		// used by every creation path here.
		fallObject.Reset ();
		fallObject.gameObject.SetActiveRecursively (true);
		return fallObject;
	}

	public EntityFallObject CreateFallObject(Vector3 pos, int id, int amount, int durability, bool needThrow)
	{
		EntityFallObject fallObject = PrepareObject (id, amount, durability);
		if (fallObject == null)
			return fallObject;
		if (needThrow) {
			ThrowFallObjectPos(pos, fallObject);
		}
		else {
			fallObject.pos = pos;
		}
		fallObject.Reset ();
		fallObject.gameObject.SetActiveRecursively (true);
		return fallObject;
	}

	/// <summary>
	/// Create fall object
	/// </summary>
	/// <param name="pos">position</param>
	/// <param name="id">item ID</param>
	/// <param name="amount">amount</param>
	/// <param name="needThrow">whether fall object need drop to here</param>
	/// <param name="checkAxis">whether shift coordinate using center position</param>
	/// <param name="centerAxis">center position of area</param>
	/// <returns>fall object</returns>
	public EntityFallObject CreateFallObject(Vector3 pos, int id, int amount, int durability, bool needThrow, bool checkAxis, Vector3i centerAxis) {
		if (checkAxis) {
			// calculate position
			// pull to zero then add center
			centerAxis -= MonoInstance<World>.instance.centerAxis;
			pos = new Vector3(pos.x + centerAxis.x, pos.y, pos.z + centerAxis.z);
		}
		EntityFallObject fallObject = PrepareObject (id, amount, durability);
		if (fallObject == null)
			return fallObject;
		if (needThrow) {
			ThrowFallObjectPos(pos, fallObject);
		}
		else {
			fallObject.pos = pos;
		}
		fallObject.Reset ();
		fallObject.gameObject.SetActiveRecursively (true);
		return fallObject;
	}

	/// <summary>
	/// Dropouts the item.
	/// </summary>
	/// <param name="pos">position of player</param>
	public EntityFallObject DropoutItem(Vector3 pos, int id, int amount, int durability) {
		EntityFallObject fallObject = PrepareObject (id, amount, durability);
		if (fallObject == null)
			return fallObject;
		// Passing true throws in a random horizontal direction instead of along the player's hand.
		ThrowFallObjectPos(pos, fallObject, true);
		fallObject.Reset ();
		fallObject.gameObject.SetActiveRecursively (true);
		return fallObject;
	}

	public void RethrowFallObject(EntityFallObject entity) {
		// Only the position and velocity change; the entity is neither reset nor reactivated.
		ThrowFallObjectPos (MonoInstance<World>.instance.player.pos, entity);
	}

	public void Recycle(EntityFallObject fallObject)
	{
		// The object is deactivated before it is moved, so a pooled object is always inactive.
		fallObject.gameObject.SetActiveRecursively(false);
		List<EntityFallObject> storePool, usePool;
        if (MonoInstance<ItemMaterialController>.instance.itemUVIndex[fallObject.itemID] >= 0) {
			storePool = storedFallObjectPlanes;
			usePool = usingFallObjectPlanes;
		}
		else if (fallObject.itemID < Block.MAX_COUNT) {
			storePool = storedFallObjectBlocks;
			usePool = usingFallObjectBlocks;
		}
		else {
			Debug.Log("Invalid item: "+fallObject.itemID);
			storePool = storedFallObjectBlocks;
			usePool = usingFallObjectBlocks;
		}
		storePool.Add (fallObject);
		usePool.Remove (fallObject);
	}

	private void RandomFallObjectPosAndThrow(AABB aabbFrom, EntityFallObject fallObject)
	{
		Vector3 fromPos = aabbFrom.getPos();
		// move to block center
		fromPos = MathHelper.FloorVector3 (fromPos) + new Vector3(0.5f, 0.5f, 0.5f);
		// The spread is a random point within a 0.3 radius on the XZ plane around the block
		// center, with no sideways velocity, only the upward 5.
		Vector2 randPos = UnityEngine.Random.insideUnitCircle * 0.3f;
		Vector3 pos = fromPos + new Vector3(randPos.x, 0, randPos.y);
		fallObject.pos = pos;
		fallObject.velocity.y = 5f;
	}

	private void ThrowFallObjectPos(Vector3 pos, EntityFallObject fallObject, bool randomDirection=false) {
		// The object starts one unit above the given position.
		fallObject.pos = pos + Vector3.up;
		Vector3 direction = playerHandTr.forward.SetY (0).normalized;
        if (randomDirection)
        {
            // The unit-circle point is not normalized, so a random throw has a horizontal speed
            // anywhere from 0 to 3.
            var dir = UnityEngine.Random.insideUnitCircle;
            direction = new Vector3(dir.x, 0, dir.y);
        }
        // A hand pointing straight up or down, or a random point near the center, gives a zero
        // direction, so a fixed diagonal is used instead to keep the object moving sideways.
        if (MathHelper.Approximately(direction, Vector3.zero))
        {
            direction = new Vector3(0.7f, 0, 0.7f);
        }
        fallObject.velocity.x = direction.x * 3;
        fallObject.velocity.y = 4;
        fallObject.velocity.z = direction.z * 3;
	}

	public void AddCreateRequest(FallObjectCreateRequest request) {
		lock (createRequest) {
			createRequest.Enqueue(request);
		}
	}

	public void AddRecycleRequest(EntityFallObject entity) {
		lock (recycleRequest) {
			recycleRequest.Enqueue(entity);
		}
	}

	/// <summary>
	/// Every live block and plane is deactivated and moved to its stored pool, and both using lists
	/// end up empty.
	/// </summary>
	public void RecycleAllUnused()
	{
		for(int i=0; i<usingFallObjectBlocks.Count; ++i) {
			usingFallObjectBlocks[i].gameObject.SetActiveRecursively(false);
			storedFallObjectBlocks.Add(usingFallObjectBlocks[i]);
		}
		usingFallObjectBlocks.Clear();

		for(int i=0; i<usingFallObjectPlanes.Count; ++i) {
			usingFallObjectPlanes[i].gameObject.SetActiveRecursively(false);
			storedFallObjectPlanes.Add(usingFallObjectPlanes[i]);
		}
		usingFallObjectPlanes.Clear();
	}

	/// <summary>
	/// Returns the first live object with this item id, checking blocks before planes. Vector3.zero
	/// means no match, which cannot be told apart from an object that sits at the origin.
	/// </summary>
	public Vector3 GetTargetPosition(int itemID)
	{
		for(int i=0; i<usingFallObjectBlocks.Count; ++i) {
			if (usingFallObjectBlocks[i].itemID == itemID) return usingFallObjectBlocks[i].transform.position;
		}
		for(int i=0; i<usingFallObjectPlanes.Count; ++i) {
			if (usingFallObjectPlanes[i].itemID == itemID) return usingFallObjectPlanes[i].transform.position;
		}
		return Vector3.zero;
	}
}
