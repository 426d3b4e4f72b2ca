using UnityEngine;

// Leaves: cut with a sword they now and then give a sapling, and now and then an orange falls from them.
public class BlockLeaves : Block
{
	const int SAPLING_PROBABILITY = 8;
	const int ORANGE_PROBABILITY = 20;

	public BlockLeaves(BlockType type, DiggingType material) : base(type, material) { }

	public override int GetDropItem(int metaData)
	{
		if (Random.Range(0, SAPLING_PROBABILITY) != 0)
		{
			return -1;
		}
		return Block.sapling.blockID;
	}

	public override int GetExtraDropItem(int metaData)
	{
		if (Random.Range(0, ORANGE_PROBABILITY) != 0)
		{
			return -1;
		}
		return Item.orange.id;
	}
}
