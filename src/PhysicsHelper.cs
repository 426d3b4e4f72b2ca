/*
 * Runs collision and ray queries against the block map and the live entities. Block lookups turn
 * entity-space boxes and rays into map cells by adding centerAxis on x and z only, and
 * GetBlockAABB turns them back, so y is the same in both spaces. Collision queries return each
 * intersecting block or entity box wrapped in a CollideInfo. RayCast walks the grid to the first
 * block hit, then lets any closer entity replace it. The entity set is rebuilt from the player and
 * AnimalCreator's tables on every query.
 */
using System.Collections.Generic;
using UnityEngine;

// Entities live in coordinates shifted by World.centerAxis; the map's blocks in world coordinates.
public static class PhysicsHelper
{
	public class CollideInfo
	{
		public AABB aabb;

		/// <summary>
		/// For blocks it holds the block type with a null entity; for entities it holds type 0 with
		/// the entity.
		/// </summary>
		public BlockEntityUnion blockEntityUnion;

		public CollideInfo(AABB aabb, BlockEntityUnion blockEntityUnion)
		{
			this.aabb = aabb;
			this.blockEntityUnion = blockEntityUnion;
		}
	}

	public class RayHitInfo
	{
		public BlockEntityUnion blockEntityUnion;

		public AABB hitAABB;

		public Vector3 point;

		/// <summary>
		/// Distance along the ray direction; RayCast starts it at float.MaxValue, which stays until
		/// something is hit.
		/// </summary>
		public float distance;
	}

	// the box of the block at world (x, y, z), in entity coordinates: its own shape or the whole cube
	public static AABB GetBlockAABB(int x, int y, int z, bool useBlockShape)
	{
		Vector3i axis = World.instance.centerAxis;
		// Offsets give min x, y, z and then max x, y, z relative to the block's corner; the full
		// cube runs from 0 to 1 on every axis.
		float[] o = useBlockShape ? World.instance.map.GetBlock(x, y, z).GetAABBOffset(World.instance.map.GetBlockMetaData(x, y, z)) : new float[] { 0f, 0f, 0f, 1f, 1f, 1f };
		float bx = x - axis.x;
		float bz = z - axis.z;
		// A block at x = 105 with centerAxis.x = 100 gives a box starting at entity x 5.
		return AABB.NewAABB(bx + o[0], y + o[1], bz + o[2], bx + o[3], y + o[4], bz + o[5]);
	}

	public static List<CollideInfo> GetCollidingAABBs(Entity self, AABB box, bool withEntities, bool withBlocks, Entity.CollideLayer layer)
	{
		List<CollideInfo> list = new List<CollideInfo>();
		if (withBlocks)
		{
			AddBlockAABBs(list, box, false);
		}
		if (withEntities)
		{
			AddEntityAABBs(list, self, box, layer);
		}
		return list;
	}

	public static List<CollideInfo> GetCollidingAABBIgnoreAirWall(Entity self, AABB box)
	{
		List<CollideInfo> list = new List<CollideInfo>();
		AddBlockAABBs(list, box, true);
		return list;
	}

	public static List<CollideInfo> GetCollidingEntities(Entity self, AABB box)
	{
		List<CollideInfo> list = new List<CollideInfo>();
		AddEntityAABBs(list, self, box, Entity.CollideLayer.All);
		return list;
	}

	private static void AddBlockAABBs(List<CollideInfo> list, AABB box, bool ignoreAirWall)
	{
		Map map = World.instance.map;
		Vector3i axis = World.instance.centerAxis;
		// Every cell the box touches is visited, including the cell its max edge lies on: MinX 2.3
		// and MaxX 3.0 visit cells 2 and 3.
		int minX = MathHelper.FastFloor(box.MinX) + axis.x, maxX = MathHelper.FastFloor(box.MaxX) + axis.x;
		int minY = MathHelper.FastFloor(box.MinY), maxY = MathHelper.FastFloor(box.MaxY);
		int minZ = MathHelper.FastFloor(box.MinZ) + axis.z, maxZ = MathHelper.FastFloor(box.MaxZ) + axis.z;
		for (int x = minX; x <= maxX; x++)
		{
			for (int z = minZ; z <= maxZ; z++)
			{
				for (int y = minY; y <= maxY; y++)
				{
					if (!map.IsBlockExist(x, y, z))
					{
						continue;
					}
					Block block = map.GetBlock(x, y, z);
					// Blocks that don't collide with entities are skipped, and air walls are
					// skipped too when ignoreAirWall is set.
					if (!block.IsCollideWithEntity() || (ignoreAirWall && block.type == BlockType.AirWall))
					{
						continue;
					}
					AABB blockBox = GetBlockAABB(x, y, z, true);
					// A block's own shape can be smaller than its cell, so it is still tested
					// against the box.
					if (blockBox.intersectWith(box))
					{
						list.Add(new CollideInfo(blockBox, new BlockEntityUnion((int)block.type, null)));
					}
				}
			}
		}
	}

	private static void AddEntityAABBs(List<CollideInfo> list, Entity self, AABB box, Entity.CollideLayer layer)
	{
		foreach (Entity entity in GetEntities())
		{
			// self is excluded; layer All accepts any entity, otherwise only entities on exactly
			// that layer are kept.
			if (entity != self && (layer == Entity.CollideLayer.All || entity.collideLayer == layer) && entity.aabb.intersectWith(box))
			{
				list.Add(new CollideInfo(entity.aabb, new BlockEntityUnion(0, entity)));
			}
		}
	}

	// the player and every animal or monster in the world
	private static List<Entity> GetEntities()
	{
		List<Entity> entities = new List<Entity>();
		if (World.instance.player != null)
		{
			entities.Add(World.instance.player);
		}
		foreach (List<EntityLiving> living in AnimalCreator.instance.usingEntityTable)
		{
			// Each table is copied into a new list, so the result is a snapshot of the entities.
			entities.AddRange(living.ToArray());
		}
		return entities;
	}

	// the first block (within distance) or entity other than the player (within entityDistance) on the ray;
	// liquids stop the ray unless ignoreLiquid
	public static bool RayCast(Ray ray, out RayHitInfo info, float distance, float entityDistance, bool ignoreEntity = false, bool ignoreLiquid = false)
	{
		info = new RayHitInfo();
		// Starting at MaxValue lets any entity hit win when no block was hit.
		info.distance = float.MaxValue;
		RayCastBlocks(ray, info, distance, ignoreLiquid);
		if (!ignoreEntity)
		{
			foreach (Entity entity in GetEntities())
			{
				float t;
				// An entity replaces the block hit only when strictly closer: with a block at 3.0
				// and an entity at 2.5, the entity wins.
				if (entity != World.instance.player && RayAABB(ray, entity.aabb, out t) && t <= entityDistance && t < info.distance)
				{
					info.distance = t;
					info.blockEntityUnion = new BlockEntityUnion(0, entity);
					info.hitAABB = entity.aabb;
					info.point = ray.GetPoint(t);
				}
			}
		}
		// A null union means neither a block nor an entity was hit.
		return info.blockEntityUnion != null;
	}

	// walks the ray cell by cell through the blocks
	private static void RayCastBlocks(Ray ray, RayHitInfo info, float distance, bool ignoreLiquid)
	{
		Map map = World.instance.map;
		Vector3i axis = World.instance.centerAxis;
		Vector3 o = ray.origin;
		Vector3 d = ray.direction;
		Vector3i cell = o;
		// A zero direction component still gets step -1, but its boundary distance stays at
		// float.MaxValue, so that axis is never stepped.
		Vector3i step = new Vector3i(d.x > 0f ? 1 : -1, d.y > 0f ? 1 : -1, d.z > 0f ? 1 : -1);
		Vector3 delta = new Vector3(d.x == 0f ? float.MaxValue : Mathf.Abs(1f / d.x), d.y == 0f ? float.MaxValue : Mathf.Abs(1f / d.y), d.z == 0f ? float.MaxValue : Mathf.Abs(1f / d.z));
		// next holds the ray distance to the first cell boundary on each axis, and delta the
		// distance between boundaries. With o.x = 0.25 in cell 0 and d.x = 0.5, the first x
		// boundary is at 1.5, and later ones follow every 2.
		Vector3 next = new Vector3(NextBoundary(o.x, d.x, cell.x) , NextBoundary(o.y, d.y, cell.y), NextBoundary(o.z, d.z, cell.z));
		float travelled = 0f;
		// travelled is the distance at which the current cell was entered; the walk stops once
		// that passes distance.
		while (travelled <= distance)
		{
			int x = cell.x + axis.x, y = cell.y, z = cell.z + axis.z;
			if (map.IsBlockExist(x, y, z))
			{
				Block block = map.GetBlock(x, y, z);
				// Water and lava stop the ray even when CanRayCheck is false, unless ignoreLiquid
				// is set.
				if (block.CanRayCheck() || (!ignoreLiquid && (block.IsWater() || block.IsLava())))
				{
					AABB box = GetBlockAABB(x, y, z, true);
					float t;
					// A block's own shape can miss the ray even though the ray crosses its cell;
					// the walk then moves on to the next cell.
					if (RayAABB(ray, box, out t) && t <= distance)
					{
						info.distance = t;
						info.blockEntityUnion = new BlockEntityUnion((int)block.type, null);
						info.hitAABB = box;
						info.point = ray.GetPoint(t);
						return;
					}
				}
			}
			// Steps into the neighbouring cell across whichever boundary comes first; ties go to y
			// or z.
			if (next.x < next.y && next.x < next.z)
			{
				travelled = next.x;
				next.x += delta.x;
				cell.x += step.x;
			}
			else if (next.y < next.z)
			{
				travelled = next.y;
				next.y += delta.y;
				cell.y += step.y;
			}
			else
			{
				travelled = next.z;
				next.z += delta.z;
				cell.z += step.z;
			}
		}
	}

	private static float NextBoundary(float o, float d, int cell)
	{
		if (d > 0f)
		{
			// Gives the ray distance from the origin to the cell's wall in the step direction.
			return (cell + 1 - o) / d;
		}
		if (d < 0f)
		{
			return (cell - o) / d;
		}
		return float.MaxValue;
	}

	// slab test: the distance along the ray where it enters the box (0 when it starts inside)
	private static bool RayAABB(Ray ray, AABB box, out float t)
	{
		float tMin = 0f, tMax = float.MaxValue;
		float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
		float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
		float[] min = { box.MinX, box.MinY, box.MinZ };
		float[] max = { box.MaxX, box.MaxY, box.MaxZ };
		for (int i = 0; i < 3; i++)
		{
			// A ray parallel to a slab lies either always inside it or never inside it.
			if (d[i] == 0f)
			{
				if (o[i] < min[i] || o[i] > max[i])
				{
					t = 0f;
					return false;
				}
				continue;
			}
			float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
			// tMin starts at 0, so boxes wholly behind the origin fail the test and a ray starting
			// inside a box gets 0.
			tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
			tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
		}
		t = tMin;
		return tMin <= tMax;
	}
}
