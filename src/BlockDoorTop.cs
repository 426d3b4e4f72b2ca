using UnityEngine;

// The upper half of a door: it turns with the lower half below it, goes when that is dug away, and gives
// nothing itself (the lower half gives the door).
public class BlockDoorTop : BlockDoorBottom
{
	public BlockDoorTop(BlockType type, DiggingType material) : base(type, material)
	{
		otherHalfOffsetY = -1;
	}

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		return false;
	}

	public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData)
	{
		if (direction == BlockFromDirection.Down)
		{
			return DiggingConvertType.Air;
		}
		return DiggingConvertType.None;
	}

	public override int GetDropItem(int metaData)
	{
		return -1;
	}
}
