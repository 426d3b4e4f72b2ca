//A tool digs faster the blocks whose DiggingType has its number (BlockRemover): Saw = None (wood), Pickaxe, Sword;
//1 (Hand) is no tool's. An armour piece goes to slot toolType - 6 (ArmorManager)
public enum ToolType
{
	Saw = 0,
	Pickaxe = 2,
	Sword = 3,
	Hoe = 4,
	Shears = 5,
	Helmet = 6,
	Chestplate = 7,
	Leggings = 8,
	Boots = 9,
	Shield = 10,
	Wand = 11
}
