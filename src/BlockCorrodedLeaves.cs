using UnityEngine;

// The leaves of the corroded trees: saplings as other leaves, but no fruit.
public class BlockCorrodedLeaves : BlockLeaves
{
	public BlockCorrodedLeaves(BlockType type, DiggingType material) : base(type, material) { }

	public override int GetExtraDropItem(int metaData)
	{
		return -1;
	}
}
