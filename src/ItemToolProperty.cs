/// <summary>
/// What tools, weapons and armour add: kind, material, damage, defence, durability.
/// </summary>
public class ItemToolProperty : ItemCommonProperty
{
	public ToolType toolType;
	public ItemMaterial itemMaterial;
	public float damage;
	public int defense;
	public int durability;
}
