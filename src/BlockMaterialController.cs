/*
 * Builds a static table of block materials, one per BlockType, mapping each face slot of a block
 * to a UV rectangle in one of the component's atlas textures. Awake triggers init, which runs its
 * body once and calls SetBlock for each configured type with an atlas index and per-face UV
 * indices. SetBlock resolves those indices through atlasList into a BlockMaterial stored in
 * blockMaterials. Types never passed to SetBlock keep a null entry.
 */
using UnityEngine;

public class BlockMaterialController : MonoInstance<BlockMaterialController>
{
	/// <summary>
	/// Atlases indexed by the textureIndex argument of SetBlock; each one's uv array is indexed by
	/// the per-face values passed with it.
	/// </summary>
	public AtlasTexture[] atlasList;

	public Material[] materials;

	public Material[] fallMaterials;

	public int materialCount;

	public BlockTexturePacker texturePacker;

	/// <summary>
	/// Static guard so init builds the table only once, even when Awake runs more than once.
	/// </summary>
	private static bool hasInit;

	/// <summary>
	/// Indexed by (int)BlockType and sized Block.MAX_COUNT; a later SetBlock for the same type
	/// overwrites the earlier entry.
	/// </summary>
	public static BlockMaterial[] blockMaterials = new BlockMaterial[Block.MAX_COUNT];

	public static void init()
	{
		if (BlockMaterialController.hasInit)
		{
			return;
		}
		BlockMaterialController.hasInit = true;
		// Each call gives an atlas index and one UV index per face slot, and the number of values
		// sets how many slots the material has. Example: GrassLand takes atlas 2 and that atlas's
		// uv[3], uv[4] and uv[11] as its three slots.
		BlockMaterialController.SetBlock(BlockType.GrassLand, 2, new int[]
		{
			3,
			4,
			11
		});
		BlockMaterialController.SetBlock(BlockType.FarmLand, 2, new int[]
		{
			16,
			11,
			11,
			17
		});
		BlockMaterialController.SetBlock(BlockType.Dirt, 2, new int[]
		{
			11,
			11,
			11
		});
		// new int[3] is three zeros, so all three slots use uv[0] of atlas 1.
		BlockMaterialController.SetBlock(BlockType.Water, 1, new int[3]);
		BlockMaterialController.SetBlock(BlockType.Leaves, 2, new int[]
		{
			10,
			10,
			10
		});
		BlockMaterialController.SetBlock(BlockType.CorrodedLeaves, 2, new int[]
		{
			10,
			10,
			10
		});
		BlockMaterialController.SetBlock(BlockType.Stone, 2, new int[]
		{
			9,
			9,
			9
		});
		BlockMaterialController.SetBlock(BlockType.RedBrick, 2, new int[]
		{
			22,
			22,
			22
		});
		BlockMaterialController.SetBlock(BlockType.GreyBrick, 2, new int[]
		{
			22,
			22,
			22
		});
		BlockMaterialController.SetBlock(BlockType.Wood, 2, new int[]
		{
			5,
			6,
			5
		});
		BlockMaterialController.SetBlock(BlockType.Sand, 2, new int[]
		{
			7,
			7,
			7
		});
		BlockMaterialController.SetBlock(BlockType.Snow, 2, new int[]
		{
			12,
			12,
			12
		});
		BlockMaterialController.SetBlock(BlockType.SolidSnow, 2, new int[]
		{
			12,
			12,
			12
		});
		BlockMaterialController.SetBlock(BlockType.Cactus, 2, new int[]
		{
			0,
			1,
			2
		});
		BlockMaterialController.SetBlock(BlockType.Ladder, 0, new int[]
		{
			1,
			1,
			1
		});
		BlockMaterialController.SetBlock(BlockType.Grass, 0, new int[3]);
		BlockMaterialController.SetBlock(BlockType.Fence, 2, new int[]
		{
			23,
			23,
			23
		});
		BlockMaterialController.SetBlock(BlockType.Torch, 2, new int[]
		{
			15,
			14,
			23
		});
		BlockMaterialController.SetBlock(BlockType.Fire, 3, new int[3]);
		BlockMaterialController.SetBlock(BlockType.Wheat, 0, new int[]
		{
			2,
			3,
			4,
			5,
			6
		});
		BlockMaterialController.SetBlock(BlockType.WaterFlow, 4, new int[3]);
		BlockMaterialController.SetBlock(BlockType.WaterStill, 1, new int[3]);
		BlockMaterialController.SetBlock(BlockType.Glass, 5, new int[3]);
		BlockMaterialController.SetBlock(BlockType.HintStone, 5, new int[]
		{
			1,
			1,
			1
		});
		BlockMaterialController.SetBlock(BlockType.HintPortal, 5, new int[]
		{
			2,
			2,
			2
		});
		BlockMaterialController.SetBlock(BlockType.HintPortalBase, 5, new int[]
		{
			3,
			3,
			3
		});
		BlockMaterialController.SetBlock(BlockType.LavaFlow, 6, new int[3]);
		BlockMaterialController.SetBlock(BlockType.LavaStill, 6, new int[3]);
		BlockMaterialController.SetBlock(BlockType.Bedrock, 2, new int[]
		{
			8,
			8,
			8
		});
		BlockMaterialController.SetBlock(BlockType.Ice, 2, new int[]
		{
			12,
			13,
			11
		});
		BlockMaterialController.SetBlock(BlockType.Sandstone, 2, new int[]
		{
			7,
			7,
			7
		});
		BlockMaterialController.SetBlock(BlockType.Flower, 0, new int[]
		{
			10,
			10,
			10
		});
		BlockMaterialController.SetBlock(BlockType.Mushroom, 0, new int[]
		{
			11,
			11,
			11
		});
		BlockMaterialController.SetBlock(BlockType.WaterLily, 0, new int[]
		{
			12,
			12,
			12
		});
		BlockMaterialController.SetBlock(BlockType.WaterLilyPad, 0, new int[]
		{
			13,
			13,
			13
		});
		BlockMaterialController.SetBlock(BlockType.Vine, 0, new int[]
		{
			14,
			14,
			14
		});
		BlockMaterialController.SetBlock(BlockType.Sunflower, 0, new int[]
		{
			27,
			27,
			27
		});
		BlockMaterialController.SetBlock(BlockType.Clove, 0, new int[]
		{
			23,
			23,
			23
		});
		BlockMaterialController.SetBlock(BlockType.Carnation, 0, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.Reed, 0, new int[]
		{
			25,
			25,
			25
		});
		BlockMaterialController.SetBlock(BlockType.Rose, 0, new int[]
		{
			26,
			26,
			26
		});
		BlockMaterialController.SetBlock(BlockType.LightFlower, 0, new int[]
		{
			32,
			32,
			32
		});
		BlockMaterialController.SetBlock(BlockType.MagicCrystal, 2, new int[]
		{
			18,
			18,
			18
		});
		BlockMaterialController.SetBlock(BlockType.DarkIron, 2, new int[]
		{
			19,
			19,
			19
		});
		BlockMaterialController.SetBlock(BlockType.Gold, 2, new int[]
		{
			20,
			20,
			20
		});
		BlockMaterialController.SetBlock(BlockType.Amethyst, 2, new int[]
		{
			21,
			21,
			21
		});
		// Lists of five or six values give these blocks more face slots than the usual three;
		// Furnance, for example, takes six UVs from atlas 7.
		BlockMaterialController.SetBlock(BlockType.CraftingTable, 7, new int[]
		{
			0,
			1,
			0,
			2,
			1
		});
		BlockMaterialController.SetBlock(BlockType.Furnance, 7, new int[]
		{
			3,
			4,
			3,
			5,
			4,
			6
		});
		BlockMaterialController.SetBlock(BlockType.Oven, 7, new int[]
		{
			19,
			20,
			19,
			21,
			20,
			22
		});
		BlockMaterialController.SetBlock(BlockType.Shop, 7, new int[]
		{
			7,
			8,
			7,
			9,
			10
		});
		BlockMaterialController.SetBlock(BlockType.Portal, 7, new int[]
		{
			11,
			11,
			11
		});
		BlockMaterialController.SetBlock(BlockType.PortalBoss, 7, new int[]
		{
			11,
			11,
			11
		});
		BlockMaterialController.SetBlock(BlockType.PortalBase, 7, new int[]
		{
			12,
			12,
			12,
			13
		});
		BlockMaterialController.SetBlock(BlockType.Chest, 7, new int[]
		{
			15,
			16,
			15,
			17,
			18
		});
		BlockMaterialController.SetBlock(BlockType.WoodDoorTop, 0, new int[]
		{
			29,
			28,
			29
		});
		BlockMaterialController.SetBlock(BlockType.WoodDoor, 0, new int[]
		{
			29,
			30,
			29
		});
		BlockMaterialController.SetBlock(BlockType.IronDoorTop, 0, new int[]
		{
			9,
			15,
			9
		});
		BlockMaterialController.SetBlock(BlockType.IronDoor, 0, new int[]
		{
			9,
			31,
			9
		});
		BlockMaterialController.SetBlock(BlockType.FenceGate, 2, new int[]
		{
			23,
			23,
			23
		});
		BlockMaterialController.SetBlock(BlockType.WoodPlank, 7, new int[]
		{
			14,
			14,
			14
		});
		BlockMaterialController.SetBlock(BlockType.BedHead, 0, new int[]
		{
			16,
			17,
			20
		});
		BlockMaterialController.SetBlock(BlockType.BedFeet, 0, new int[]
		{
			18,
			19,
			20
		});
		BlockMaterialController.SetBlock(BlockType.Sapling, 0, new int[]
		{
			7,
			7,
			7
		});
		BlockMaterialController.SetBlock(BlockType.Sugarbeet, 0, new int[]
		{
			33,
			34,
			8
		});
		// BerryTree gets only two face slots.
		BlockMaterialController.SetBlock(BlockType.BerryTree, 0, new int[]
		{
			21,
			22
		});
		BlockMaterialController.SetBlock(BlockType.WhiteWood, 2, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.YellowWood, 2, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.RedWood, 2, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.GreenWood, 2, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.BlueWood, 2, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.PurpleWood, 2, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.BlackWood, 2, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.OrangeWood, 2, new int[]
		{
			24,
			24,
			24
		});
		BlockMaterialController.SetBlock(BlockType.CorrodedDirt, 2, new int[]
		{
			27,
			28,
			28
		});
		BlockMaterialController.SetBlock(BlockType.CorrodedDirtLight, 2, new int[]
		{
			26,
			26,
			26
		});
		BlockMaterialController.SetBlock(BlockType.CorrodedDirtSurface, 2, new int[]
		{
			27,
			25,
			28
		});
	}

	/// <summary>
	/// Copies textureIndex into every slot, then looks up atlasList[textureIndex].uv[uvIndexs[j]]
	/// for each slot; an index beyond either array throws. It reads atlasList through the singleton
	/// instance, so that list must be set before init runs.
	/// </summary>
	private static void SetBlock(BlockType type, int textureIndex, params int[] uvIndexs)
	{
		BlockMaterial blockMaterial = new BlockMaterial(uvIndexs.Length);
		blockMaterial.textureIndexs = new int[uvIndexs.Length];
		blockMaterial.uvs = new Rect[uvIndexs.Length];
		for (int i = 0; i < blockMaterial.textureIndexs.Length; i++)
		{
			blockMaterial.textureIndexs[i] = textureIndex;
		}
		AtlasTexture[] atlases = MonoInstance<BlockMaterialController>.instance.atlasList;
		for (int j = 0; j < blockMaterial.uvs.Length; j++)
		{
			blockMaterial.uvs[j] = atlases[blockMaterial.textureIndexs[j]].uv[uvIndexs[j]];
		}
		BlockMaterialController.blockMaterials[(int)type] = blockMaterial;
	}

	/// <summary>
	/// base.Awake runs first, then init fills the table from atlasList; later Awake calls return
	/// early from init.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		BlockMaterialController.init();
	}
}
