using UnityEngine;

// A ladder hangs on a solid wall; its meta data (set by BlockAdder) tells which: 1 back (z-), 2 forward (z+),
// 3 right (x+), 4 left (x-). It falls off when the wall is dug away.
public class BlockLadder : Block
{
	/// <summary>
	/// Indexed by meta data: index 0 is never read, and 1-4 are the walls in the header.
	/// </summary>
	private static readonly BlockFromDirection[] attachDirections = new BlockFromDirection[] { BlockFromDirection.Up, BlockFromDirection.Back, BlockFromDirection.Forward, BlockFromDirection.Right, BlockFromDirection.Left };

	/// <summary>
	/// 1 is z 0-0.15, 2 is z 0.85-1, 3 is x 0.85-1, 4 is x 0-0.15; 0 is the full block.
	/// </summary>
	private static float[][] ladderAABBOffset = new float[][] {
		new float[] { 0f, 0f, 0f, 1f, 1f, 1f },
		new float[] { 0f, 0f, 0f, 1f, 1f, 0.15f },
		new float[] { 0f, 0f, 0.85f, 1f, 1f, 1f },
		new float[] { 0.85f, 0f, 0f, 1f, 1f, 1f },
		new float[] { 0f, 0f, 0f, 0.15f, 1f, 1f }
	};

	public BlockLadder(BlockType type, DiggingType material) : base(type, material) { }

	public override bool IsDirectional()
	{
		return true;
	}

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		// Only on side walls, never on floor or ceiling.
		return direction != BlockFromDirection.Up && direction != BlockFromDirection.Down && attachBlock.IsSolid();
	}

	public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData)
	{
		// Only the wall it hangs on; meta data 0 or above 4 never falls.
		if (metaData >= 1 && metaData <= 4 && direction == attachDirections[metaData])
		{
			return DiggingConvertType.Air;
		}
		return DiggingConvertType.None;
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddLadder(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
	}

	public override float[] GetAABBOffset(int metaData)
	{
		return ladderAABBOffset[metaData >= 1 && metaData <= 4 ? metaData : 0];
	}
}
