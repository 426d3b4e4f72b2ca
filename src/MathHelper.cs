/*
 * Floors floats and vectors toward negative infinity, and compares two vectors component by
 * component with Unity's approximate equality.
 */
using UnityEngine;

public static class MathHelper
{
	public static int FastFloor(float f)
	{
		int i = (int)f;
		// A cast truncates toward zero, so negative fractions need one less: -1.5 casts to -1,
		// which exceeds -1.5, giving -2.
		return f < i ? i - 1 : i;
	}

	public static Vector3 FloorVector3(Vector3 v)
	{
		return new Vector3(FastFloor(v.x), FastFloor(v.y), FastFloor(v.z));
	}

	public static bool Approximately(Vector3 a, Vector3 b)
	{
		return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
	}
}
