using UnityEngine;

// Reeds grow at the water's edge on soil or sand, stacked on one another.
public class BlockReed : BlockFlower
{
	public BlockReed(BlockType type) : base(type) { }

	protected override bool CanGrowOn(BlockType groundType)
	{
		return base.CanGrowOn(groundType) || groundType == BlockType.Sand || groundType == type;
	}
}
