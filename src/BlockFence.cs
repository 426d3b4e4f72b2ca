using UnityEngine;

// A fence post; its meta data has a bit for each side it joins a neighbour on (BlockAdder, BlockRemover).
public class BlockFence : Block
{
	public BlockFence(BlockType type, DiggingType material) : base(type, material) { }

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddFence(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
	}
}
