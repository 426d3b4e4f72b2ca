using UnityEngine;

// The space above an active portal: not drawn, not solid, not dug, and it gives nothing.
public class BlockPortalSpace : Block
{
	public BlockPortalSpace(BlockType type) : base(type) { }

	public override int GetDropItem(int metaData)
	{
		return -1;
	}
}
