using UnityEngine;

// A furnace or an oven: placing it registers an item converter at its world position (ItemConverterController),
// tapping it opens the converter panel, each tick of the world its converter works, digging it unregisters it.
public class BlockFurnance : Block
{
	/// <summary>
	/// Passed to the panel; the two-argument constructor leaves it false.
	/// </summary>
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
		// Keyed by the world position, the same key UpdateTick looks up and Unregister removes.
		world.itemConverterCtrl.Register(new Vector3i(worldX, worldY, worldZ));
	}

	public override void OnBlockDestroy(World world, int worldX, int worldY, int worldZ)
	{
		world.itemConverterCtrl.Unregister(new Vector3i(worldX, worldY, worldZ));
	}

	public override bool NeedUpdate()
	{
		return true;
	}

	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
	{
		UpdateTick(world, chunk, x, y, z, 1);
	}

	/// <summary>
	/// passedTicks lets several ticks be worked off in one call; a single tick passes 1.
	/// </summary>
	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z, int passedTicks)
	{
		// Null when no converter is registered at this position.
		ItemTimedConverter converter = world.itemConverterCtrl.GetItemConverterByPos(new Vector3i(x + (chunk.chunkX << Chunk.SIZE_X_BITS), y, z + (chunk.chunkZ << Chunk.SIZE_Z_BITS)));
		if (converter != null && converter.UpdateTick(passedTicks) != ItemTimedConverter.ConverterProcessingType.Stationary)
		{
			// Marked only when the converter's state changes, not while Stationary.
			chunk.markedUpdate = true; //the front face shows the fire lit or out
		}
	}
}
