using UnityEngine;

// One texture atlas of the blocks: the uv rectangle of each tile in it, in the atlas's order
// (BlockMaterialController.SetBlock picks a block's faces from uv by index).
[System.Serializable]
public class AtlasTexture
{
	public Rect[] uv;
}
