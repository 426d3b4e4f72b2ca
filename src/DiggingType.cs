// A block's material, which tool digs it faster: BlockRemover compares it with the held tool's ToolType by
// value. The second names are the dig sounds (AudioManager): wood is dug with a saw, dirt by hand, stone with
// a pickaxe, leaves with a sword.
public enum DiggingType : byte
{
	None = 0,
	Tree = 0,
	Hand = 1,
	Dirt = 1,
	Pickaxe = 2,
	Stone = 2,
	Sword = 3
}
