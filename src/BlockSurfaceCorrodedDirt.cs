using UnityEngine;

// The top layer of the corroded ground: dug, it gives corroded dirt.
public class BlockSurfaceCorrodedDirt : Block
{
	public BlockSurfaceCorrodedDirt(BlockType type, DiggingType material) : base(type, material) { }

	public override int GetDropItem(int metaData)
	{
		return Block.corrodedDirt.blockID;
	}
}
