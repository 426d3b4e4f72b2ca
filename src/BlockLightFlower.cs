using UnityEngine;

// The glowing flower of the corroded land (its light is LightProcessor's); it grows on corroded ground as well.
public class BlockLightFlower : BlockFlower
{
	public BlockLightFlower(BlockType type) : base(type) { }

	protected override bool CanGrowOn(BlockType groundType)
	{
		return base.CanGrowOn(groundType) || IsCorrodedGround(groundType);
	}
}
