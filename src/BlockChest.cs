using UnityEngine;

// A chest: placing it gives it a package (ChestPackageController, keyed by its world position), tapping it opens
// the chest panel, digging it frees the package.
public class BlockChest : Block
{
	public BlockChest(BlockType type, DiggingType material) : base(type, material) { }

	public override bool OnHit(AABB hitAABB)
	{
		Vector3i key = (Vector3i)hitAABB.getPos();
		key += MonoInstance<World>.instance.centerAxis;
		MonoInstance<GameSceneController>.instance.ShowChestInterface(key);
		return true;
	}

	public override void OnBlockAdd(World world, int worldX, int worldY, int worldZ)
	{
		world.chestPackageController.Register(new Vector3i(worldX, worldY, worldZ));
	}

	public override void OnBlockDestroy(World world, int worldX, int worldY, int worldZ)
	{
		world.chestPackageController.Unregister(new Vector3i(worldX, worldY, worldZ), true);
	}
}
