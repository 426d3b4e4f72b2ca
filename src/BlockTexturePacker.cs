using UnityEngine;

// The editor tool on BlockMaterialController that packs the block textures into its AtlasTextures; the game
// only holds the reference.
public class BlockTexturePacker : MonoBehaviour
{
}
