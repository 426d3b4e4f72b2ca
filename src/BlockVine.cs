using UnityEngine;

// A vine hangs on the sides of solid blocks; its meta data has a bit for each wall it hangs on (set by
// BlockAdder): 1 forward (z+), 2 left (x-), 4 back (z-), 8 right (x+). It falls off when such a wall is dug away.
public class BlockVine : Block
{
	/// <summary>
	/// Indexed by (int)direction. Directions mapping to 0 carry no vine and never make it fall.
	/// </summary>
	private static readonly int[] directionBits = new int[] { 0, 0, 2, 1, 8, 4 };

	public BlockVine(BlockType type, DiggingType material) : base(type, material) { }

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		return directionBits[(int)direction] != 0 && attachBlock.IsSolid();
	}

	public override DiggingConvertType ConvertAfterDiggingAround(BlockFromDirection direction, int metaData)
	{
		// Any wall it hangs on going removes the whole vine, e.g. meta data 5 falls when either
		// the forward or the back wall is dug.
		if ((metaData & directionBits[(int)direction]) != 0)
		{
			return DiggingConvertType.Air;
		}
		return DiggingConvertType.None;
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddVine(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
	}
}
