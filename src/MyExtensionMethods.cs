/*
 * Small helpers for Unity vectors, rects, colors and cameras. Each returns a new value and leaves
 * its argument unchanged, since these are struct types passed by value. The comparisons are strict
 * per component. The 2D and 3D conversions map between x/y and the x/z ground plane.
 */
using UnityEngine;

public static class MyExtensionMethods
{
	public static Vector3 SetX(this Vector3 vec3, float x) {
		return new Vector3 (x, vec3.y, vec3.z);
	}
	
	public static Vector3 SetY (this Vector3 vec3, float y)
	{
		return new Vector3 (vec3.x, y, vec3.z);
	}
	
	public static Vector3 SetZ (this Vector3 vec3, float z)
	{
		return new Vector3 (vec3.x, vec3.y, z);
	}

	/// <summary>
	/// True only when every component is smaller; an equal component gives false, so LessThan and
	/// BiggerThan can both be false.
	/// </summary>
	public static bool LessThan (this Vector3 vec1, Vector3 vec2)
	{
		return vec1.x < vec2.x && vec1.y < vec2.y && vec1.z < vec2.z;
	}
	
	public static bool LessThan (this Vector2 vec1, Vector2 vec2)
	{
		return vec1.x < vec2.x && vec1.y < vec2.y;
	}

    public static bool LessThanIgnoreZ(this Vector3 vec1, Vector3 vec2)
    {
        return vec1.x < vec2.x && vec1.y < vec2.y;
    }
	
	public static bool BiggerThan (this Vector3 vec1, Vector3 vec2)
	{
		return vec1.x > vec2.x && vec1.y > vec2.y && vec1.z > vec2.z;
	}
	
	public static bool BiggerThan (this Vector2 vec1, Vector2 vec2)
	{
		return vec1.x > vec2.x && vec1.y > vec2.y;
	}

    public static bool BiggerThanIgnoreZ(this Vector3 vec1, Vector3 vec2)
    {
        return vec1.x > vec2.x && vec1.y > vec2.y;
    }
	
	public static Vector2 ToVector2(this Vector3 vec3)
	{
		// Keeps x and z and drops height.
		return new Vector2(vec3.x, vec3.z);
	}
	
	public static Vector3 ToVector3(this Vector2 vec2)
	{
		// Puts y back into z with height 0, undoing ToVector2 apart from the height.
		return new Vector3(vec2.x, 0, vec2.y);
	}
	
	public static Vector3[] ToVector3(this Vector2[] vec2s)
	{
		Vector3[] result = new Vector3[vec2s.Length];
		for(int i = 0; i < vec2s.Length; i++) result[i] = vec2s[i].ToVector3();
		return result;
	}
	
	public static Rect ConvertRelativeToScreen (this Rect rect)
	{
		// Turns 0-1 fractions into pixels, e.g. width 0.5 on an 800-pixel screen becomes 400.
		return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
	}
	
	public static Rect ConvertScreenToRelative (this Rect rect)
	{
		return new Rect(rect.x / Screen.width, rect.y / Screen.height, rect.width / Screen.width, rect.height / Screen.height);
	}
	
	public static Color SetAlpha (this Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}
	
	public static Vector2 GetRandomPos (this Rect rect)
	{
		float rand = Random.Range(0.0f, 1.0f);
		float randY = Random.Range(0.0f, 1.0f);
		// A random weight between each edge picks a point inside the rect; a weight of 0 gives
		// xMax or yMax.
		return new Vector2(rect.x * rand + rect.xMax * (1 - rand), rect.y * randY + rect.yMax * (1 - randY));
	}

    public static void CalculateClipPlaneSize (this Camera camera, float zPosInCameraSpace, out float clipPlaneHeight, out float clipPlaneWidth)
    {
        // Height is 2·tan(fov/2)·distance, e.g. fov 60 at distance 10 gives about 11.55; width
        // multiplies by the aspect.
        clipPlaneHeight = Mathf.Tan(Mathf.Deg2Rad * camera.fov / 2) * zPosInCameraSpace * 2;
        clipPlaneWidth = clipPlaneHeight * camera.aspect;
    }
	
	public static Vector2 Rotate (this Vector2 vec2, float angle)
	{
		angle *= Mathf.Deg2Rad;
		// The negated angle turns positive degrees clockwise: (1,0) by 90 gives (0,-1).
		float cos = Mathf.Cos (-angle);
		float sin = Mathf.Sin(-angle);
		return new Vector2 (vec2.x * cos - vec2.y * sin, vec2.x * sin + vec2.y * cos);
	}
	
	public static Vector3 Rotate (this Vector3 vec3, float angle)
	{
		angle *= Mathf.Deg2Rad;
		float cos = Mathf.Cos (-angle);
		float sin = Mathf.Sin(-angle);
		// Same formula applied to x and z; y is set to 0.
		return new Vector3 (vec3.x * cos - vec3.z * sin, 0, vec3.x * sin + vec3.z * cos);
	}
}
