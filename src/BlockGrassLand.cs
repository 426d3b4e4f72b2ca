using UnityEngine;

// Grass-covered soil: dug, it gives dirt.
public class BlockGrassLand : Block
{
	public BlockGrassLand(BlockType type, DiggingType material) : base(type, material) { }

	public override int GetDropItem(int metaData)
	{
		return Block.dirt.blockID;
	}
}
