//The crafting tabs: Tool and Weapon share one (CompundTable.Init)
public enum ItemType
{
	Block,
	Material,
	Tool,
	Weapon,
	Armor,
	Food
}
