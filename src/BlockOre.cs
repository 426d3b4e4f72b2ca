using UnityEngine;

// An ore in the rock: dug with a pickaxe it gives its ore item.
public class BlockOre : Block
{
	private int dropItemID;

	public BlockOre(BlockType type, DiggingType material, int dropItemID) : base(type, material)
	{
		this.dropItemID = dropItemID;
	}

	public override int GetDropItem(int metaData)
	{
		return dropItemID;
	}
}
