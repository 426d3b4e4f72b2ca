using UnityEngine;

// A block of a portal's ring; its meta data is above 0 while its portal is active (it then shows its lit face).
public class BlockPortalBase : Block
{
	public BlockPortalBase(BlockType type) : base(type) { }

	public override void OnBlockDestroy(World world, int worldX, int worldY, int worldZ)
	{
		if (world.map.GetBlockMetaData(worldX, worldY, worldZ) > 0)
		{
			world.portalController.Destroy(new Vector3i(worldX, worldY, worldZ), BlockType.PortalBase);
		}
	}
}
