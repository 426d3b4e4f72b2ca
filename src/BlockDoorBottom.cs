using UnityEngine;

// The lower half of a door (the door item places it with its upper half above). Meta data 1-4 is a closed door
// facing that way (set by BlockAdder on both halves); opening turns the door on its hinge to the side, 5-8.
// Tapping either half opens or closes both; either half goes when the other, or the floor, is dug away.
public class BlockDoorBottom : Block
{
	/// <summary>
	/// An involution: 1↔8, 2↔7, 3↔5, 4↔6, and 0 stays 0, so two toggles give back the start.
	/// </summary>
	private static readonly int[] toggledMetaData = new int[] { 0, 8, 7, 5, 6, 3, 4, 2, 1 };

	/// <summary>
	/// Indexed by facing 1-4, with 0 the full block.
	/// </summary>
	private static float[][] doorAABBOffset = new float[][] {
		new float[] { 0f, 0f, 0f, 1f, 1f, 1f },
		new float[] { 0f, 0f, 0.9f, 1f, 1f, 1f },
		new float[] { 0f, 0f, 0f, 1f, 1f, 0.1f },
		new float[] { 0.9f, 0f, 0f, 1f, 1f, 1f },
		new float[] { 0f, 0f, 0f, 0.1f, 1f, 1f }
	};

	/// <summary>
	/// Where the other half lies from this block: 1 means the top half sits above.
	/// </summary>
	protected int otherHalfOffsetY = 1;

	public BlockDoorBottom(BlockType type, DiggingType material) : base(type, material) { }

	public override bool OnHit(AABB hitAABB)
	{
		World world = MonoInstance<World>.instance;
		Vector3i pos = (Vector3i)hitAABB.getPos();
		pos += world.centerAxis;
		// Toggle skips blocks that are not BlockDoorBottom, so the top half must be one for both
		// halves to turn.
		Toggle(world.map, pos.x, pos.y, pos.z);
		Toggle(world.map, pos.x, pos.y + otherHalfOffsetY, pos.z);
		return true;
	}

	private static void Toggle(Map map, int worldX, int worldY, int worldZ)
	{
		if (!map.IsBlockExist(worldX, worldY, worldZ) || !(map.GetBlock(worldX, worldY, worldZ) is BlockDoorBottom))
		{
			return;
		}
		int metaData = map.GetBlockMetaData(worldX, worldY, worldZ);
		// Meta data past the table is treated as 0 and stays 0.
		map.SetBlockMetaData(worldX, worldY, worldZ, toggledMetaData[metaData < toggledMetaData.Length ? metaData : 0]);
		map.GetChunk(worldX >> Chunk.SIZE_X_BITS, worldZ >> Chunk.SIZE_Z_BITS).markedUpdate = true;
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddDoor(chunk, type, blockX, blockY, blockZ, x, y, z, blockLight);
	}

	public override float[] GetAABBOffset(int metaData)
	{
		// An open door uses the box of its number minus 4, e.g. 7 uses box 3.
		int direction = metaData > 4 ? metaData - 4 : metaData;
		return doorAABBOffset[direction >= 1 && direction <= 4 ? direction : 0];
	}

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		return direction == BlockFromDirection.Down && attachBlock.IsSolid();
	}

	public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData)
	{
		// Digging above or below removes this half: the floor for a bottom half, or the other
		// half.
		if (direction == BlockFromDirection.Down || direction == BlockFromDirection.Up)
		{
			return DiggingConvertType.Air;
		}
		return DiggingConvertType.None;
	}
}
