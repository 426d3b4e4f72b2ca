/*
 * Holds per-face atlas texture indices and UV rectangles, one slot per face.
 */
using UnityEngine;

public class BlockMaterial
{
	public int[] textureIndexs;

	public Rect[] uvs;

	public BlockMaterial(int differentFacesCount)
	{
        textureIndexs = new int[differentFacesCount];
        uvs = new Rect[differentFacesCount];
	}
}
