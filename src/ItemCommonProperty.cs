using System.Collections.Generic;

public class ItemCommonProperty
{
	public class Description
	{
		public string name;
		public string brief;
		public List<ItemSpecific> specific = new List<ItemSpecific>();
	}

	public ItemType itemType;
	public Description description = new Description();
	public int digestSpeed; //Feed percentage a mount digests per tick
	public float summoningFavorInc; //Favour a mount gains per digested item
	public bool isItemFue; //Can burn in a furnace or oven
	public int fuelEnergy; //Converter ticks one item burns
}
