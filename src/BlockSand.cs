using UnityEngine;

// Sand does not hang in the air: when the block under it is dug away it falls, turning into dropped sand
// (removed as a dug block, which hands its drop to FallObjectController).
public class BlockSand : Block
{
	public BlockSand(BlockType type, DiggingType material) : base(type, material) { }

	public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData)
	{
		if (direction == BlockFromDirection.Down)
		{
			return DiggingConvertType.Air;
		}
		return DiggingConvertType.None;
	}
}
