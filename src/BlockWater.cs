using UnityEngine;

// Settled water (lakes, seas, and still water that is enclosed): it does not flow; an empty bucket takes it up
// as still water does.
public class BlockWater : Block
{
	public BlockWater(BlockType type) : base(type) { }

	public override bool OnHit(AABB hitAABB)
	{
		return Block.waterStill.OnHit(hitAABB);
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddLiquid(chunk, type, x, y, z, blockLight);
	}

	public override int GetDropItem(int metaData)
	{
		return -1;
	}
}
