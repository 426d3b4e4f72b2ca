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
		if (other.MaxY <= MinY || other.MinY >= MaxY || other.MaxZ <= MinZ || other.MinZ >= MaxZ)
		{
			return offset;
		}
		if (offset > 0f && other.MaxX <= MinX)
		{
			offset = Mathf.Min(offset, MinX - other.MaxX);
		}
		else if (offset < 0f && other.MinX >= MaxX)
		{
			offset = Mathf.Max(offset, MaxX - other.MinX);
		}
		return offset;
	}

	public float CalculateYOffset(AABB other, float offset)
	{
		if (other.MaxX <= MinX || other.MinX >= MaxX || other.MaxZ <= MinZ || other.MinZ >= MaxZ)
		{
			return offset;
		}
		if (offset > 0f && other.MaxY <= MinY)
		{
			offset = Mathf.Min(offset, MinY - other.MaxY);
		}
		else if (offset < 0f && other.MinY >= MaxY)
		{
			offset = Mathf.Max(offset, MaxY - other.MinY);
		}
		return offset;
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
		if (other.MaxX <= MinX || other.MinX >= MaxX || other.MaxY <= MinY || other.MinY >= MaxY)
		{
			return offset;
		}
		if (offset > 0f && other.MaxZ <= MinZ)
		{
			offset = Mathf.Min(offset, MinZ - other.MaxZ);
		}
		else if (offset < 0f && other.MinZ >= MaxZ)
		{
			offset = Mathf.Max(offset, MaxZ - other.MinZ);
		}
		return offset;
	}
}
