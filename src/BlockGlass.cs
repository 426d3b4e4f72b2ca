using UnityEngine;

// Glass, and the see-through hint blocks of the tutorials: drawn face by face, without the faces between glass.
public class BlockGlass : Block
{
	public BlockGlass(BlockType type, DiggingType material) : base(type, material) { }

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddGlass(chunk, blockX, blockY, blockZ, x, y, z, blockLight, type);
	}
}
