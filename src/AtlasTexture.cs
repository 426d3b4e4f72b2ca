using UnityEngine;

// One texture atlas of the blocks: the atlas and the uv rectangle of each tile in it, in the atlas's order
// (BlockMaterialController.SetBlock picks a block's faces from uv by index).
[System.Serializable]
public class AtlasTexture
{
	public Texture2D texture;

	public Rect[] uv;
}
