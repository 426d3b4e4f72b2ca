// The face of a block, the index into its BlockMaterial's uvs (BlockMaterialController.SetBlock lists them in
// this order): Extra is the lit front of a working furnace or oven.
public enum BlockFace
{
	Top = 0,
	Side = 1,
	Bottom = 2,
	Front = 3,
	Back = 4,
	Extra = 5
}
