using UnityEngine;

// A torch stands on a solid block or hangs on a solid wall; its meta data (set by BlockAdder) tells which:
// 1-4 the walls behind it, 5 (or 0) the floor. It falls off when that block is dug away.
public class BlockTorch : Block
{
	/// <summary>
	/// Indexed by meta data: 0 and 5 the floor below, 1-4 the walls, 6 Up.
	/// </summary>
	private static readonly BlockFromDirection[] attachDirections = new BlockFromDirection[] { BlockFromDirection.Down, BlockFromDirection.Back, BlockFromDirection.Forward, BlockFromDirection.Right, BlockFromDirection.Left, BlockFromDirection.Down, BlockFromDirection.Up };

	private static float[] torchAABBOffset = new float[] { 0.35f, 0f, 0.35f, 0.65f, 0.7f, 0.65f };

	public BlockTorch(BlockType type, DiggingType material) : base(type, material) { }

	public override bool IsDirectional()
	{
		return true;
	}

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		// Any side except Up, on a solid block.
		return direction != BlockFromDirection.Up && attachBlock.IsSolid();
	}

	public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData)
	{
		// Meta data 7 and above never falls.
		if (metaData < attachDirections.Length && direction == attachDirections[metaData])
		{
			return DiggingConvertType.Air;
		}
		return DiggingConvertType.None;
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddTorch(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
	}

	public override float[] GetAABBOffset(int metaData)
	{
		// One box whatever the meta data: centred 0.35-0.65, 0.7 high.
		return torchAABBOffset;
	}
}
