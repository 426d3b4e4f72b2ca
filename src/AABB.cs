using UnityEngine;

public class AABB
{
	public float MinX;
	public float MinY;
	public float MinZ;
	public float MaxX;
	public float MaxY;
	public float MaxZ;

	public AABB(float minX, float minY, float minZ, float maxX, float maxY, float maxZ)
	{
		MinX = minX;
		MinY = minY;
		MinZ = minZ;
		MaxX = maxX;
		MaxY = maxY;
		MaxZ = maxZ;
	}

	public static AABB NewAABB(float minX, float minY, float minZ, float maxX, float maxY, float maxZ)
	{
		return new AABB(minX, minY, minZ, maxX, maxY, maxZ);
	}

	public Vector3 center
	{
		get
		{
			return new Vector3((MinX + MaxX) * 0.5f, (MinY + MaxY) * 0.5f, (MinZ + MaxZ) * 0.5f);
		}
	}

	public AABB copy()
	{
		return new AABB(MinX, MinY, MinZ, MaxX, MaxY, MaxZ);
	}

	// an entity stands on the centre of its box's bottom
	public Vector3 getPos()
	{
		return new Vector3((MinX + MaxX) * 0.5f, MinY, (MinZ + MaxZ) * 0.5f);
	}

	public void TranslateEntityBB(Vector3 pos)
	{
		Vector3 p = getPos();
		Offset(pos.x - p.x, pos.y - p.y, pos.z - p.z);
	}

	public AABB Offset(float x, float y, float z)
	{
		MinX += x;
		MinY += y;
		MinZ += z;
		MaxX += x;
		MaxY += y;
		MaxZ += z;
		return this;
	}

	public AABB Offset(Vector3 v)
	{
		return Offset(v.x, v.y, v.z);
	}

	// the box stretched along a move, for gathering what the move may hit
	public AABB AddCoord(float x, float y, float z)
	{
		AABB box = copy();
		if (x < 0f) box.MinX += x; else box.MaxX += x;
		if (y < 0f) box.MinY += y; else box.MaxY += y;
		if (z < 0f) box.MinZ += z; else box.MaxZ += z;
		return box;
	}

	public bool intersectWith(AABB other)
	{
		return other.MaxX > MinX && other.MinX < MaxX && other.MaxY > MinY && other.MinY < MaxY && other.MaxZ > MinZ && other.MinZ < MaxZ;
	}

	public bool IsVec3Inside(Vector3 v)
	{
		return v.x > MinX && v.x < MaxX && v.y > MinY && v.y < MaxY && v.z > MinZ && v.z < MaxZ;
	}

	// how far the moving box "other" may go along x before it meets this box
	public float CalculateXOffset(AABB other, float offset)
	{
		return ClipOffset(other.MaxY <= MinY || other.MinY >= MaxY || other.MaxZ <= MinZ || other.MinZ >= MaxZ, MinX, MaxX, other.MinX, other.MaxX, offset);
	}

	public float CalculateYOffset(AABB other, float offset)
	{
		return ClipOffset(other.MaxX <= MinX || other.MinX >= MaxX || other.MaxZ <= MinZ || other.MinZ >= MaxZ, MinY, MaxY, other.MinY, other.MaxY, offset);
	}

	// as CalculateYOffset, but a box caught inside this one is lifted onto its top
	public float CalculateYOffsetFloatUp(AABB other, float offset)
	{
		if (intersectWith(other))
		{
			return MaxY - other.MinY;
		}
		return CalculateYOffset(other, offset);
	}

	public float CalculateZOffset(AABB other, float offset)
	{
		return ClipOffset(other.MaxX <= MinX || other.MinX >= MaxX || other.MaxY <= MinY || other.MinY >= MaxY, MinZ, MaxZ, other.MinZ, other.MaxZ, offset);
	}

	// one axis of the above: a box that is apart on the other two axes passes; else the move stops at this box's side
	private static float ClipOffset(bool apart, float min, float max, float otherMin, float otherMax, float offset)
	{
		if (apart)
		{
			return offset;
		}
		if (offset > 0f && otherMax <= min)
		{
			offset = Mathf.Min(offset, min - otherMax);
		}
		else if (offset < 0f && otherMin >= max)
		{
			offset = Mathf.Max(offset, max - otherMin);
		}
		return offset;
	}
}
