/*
 * Draws snow as a low slab, gives it a matching short hit box, and allows placing it only on top
 * of solid blocks.
 */
using UnityEngine;

// A thin layer of snow on top of a solid block; it goes when that block is dug away.
public class BlockSnow : Block
{
	const float SNOW_HEIGHT = 0.2f;

	/// <summary>
	/// Min corner then max corner inside the block: full width and depth, but only SNOW_HEIGHT
	/// (0.2) tall.
	/// </summary>
	private static float[] snowAABBOffset = new float[] { 0f, 0f, 0f, 1f, SNOW_HEIGHT, 1f };

	public BlockSnow(BlockType type, DiggingType material) : base(type, material) { }

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddVarHeightCube(chunk, blockX, blockY, blockZ, x, y, z, type, SNOW_HEIGHT, blockLight);
	}

	public override float[] GetAABBOffset(int metaData)
	{
		return snowAABBOffset;
	}

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		// Only Down is accepted, so snow cannot be placed on walls or from below.
		return direction == BlockFromDirection.Down && attachBlock.IsSolid();
	}

	public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData)
	{
		if (direction == BlockFromDirection.Down)
		{
			return DiggingConvertType.Air;
		}
		return DiggingConvertType.None;
	}
}
