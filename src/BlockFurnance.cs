using UnityEngine;

// A furnace or an oven: placing it registers an item converter at its world position (ItemConverterController),
// tapping it opens the converter panel, digging it unregisters the converter.
public class BlockFurnance : Block
{
	private bool isOven;

	public BlockFurnance(BlockType type, DiggingType material) : base(type, material) { }

	public BlockFurnance(BlockType type, DiggingType material, bool isOven) : base(type, material)
	{
		this.isOven = isOven;
	}

	public override bool OnHit(AABB hitAABB)
	{
		MonoInstance<GameSceneController>.instance.ShowFurnanceInterface(hitAABB, isOven);
		return true;
	}

	public override void OnBlockAdd(World world, int worldX, int worldY, int worldZ)
	{
		world.itemConverterCtrl.Register(new Vector3i(worldX, worldY, worldZ));
	}

	public override void OnBlockDestroy(World world, int worldX, int worldY, int worldZ)
	{
		world.itemConverterCtrl.Unregister(new Vector3i(worldX, worldY, worldZ));
	}
}
