using UnityEngine;

// The portal core, set in a ring of portal bases: tapping it opens the portal panel for the portal at its
// world position (PortalController keys portals by it).
public class BlockPortal : Block
{
	public BlockPortal(BlockType type) : base(type) { }

	public override bool OnHit(AABB hitAABB)
	{
		Vector3i key = (Vector3i)hitAABB.getPos();
		key += MonoInstance<World>.instance.centerAxis;
		MonoInstance<GameSceneController>.instance.ShowPortalInterface(key);
		return true;
	}

	public override void OnBlockAdd(World world, int worldX, int worldY, int worldZ)
	{
		world.portalController.TryCreate(new Vector3i(worldX, worldY, worldZ));
	}

	public override void OnBlockDestroy(World world, int worldX, int worldY, int worldZ)
	{
		world.portalController.Destroy(new Vector3i(worldX, worldY, worldZ), BlockType.Portal);
	}
}
