//What a tool or an armour piece is made of: its digging speed-up (Item_Material) and the armour's look
public enum ItemMaterial
{
	None,
	Wood,
	Stone,
	DarkIron,
	Gold,
	Amethyst
}
