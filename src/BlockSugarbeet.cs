using UnityEngine;

// Sugarbeet: a crop of three stages; the ripe one gives a ripe sugarbeet besides its seed.
public class BlockSugarbeet : BlockCrop
{
	public const int MAX_META_DATA = 2;
	const int GROWTH_PROBABILITY = 200;
	const int GROWTH_WET_PROBABILITY = 160;

	public BlockSugarbeet(BlockType type) : base(type, MAX_META_DATA, GROWTH_PROBABILITY, GROWTH_WET_PROBABILITY) { }

	public override int GetExtraDropItem(int metaData)
	{
		if (!IsRipe(metaData))
		{
			return -1;
		}
		return Item.ripeSugarbeet.id;
	}
}
