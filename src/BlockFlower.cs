using UnityEngine;

// A small plant drawn as two crossed faces, growing on grassland or dirt; it goes when its ground is dug away.
// The other plants (grass, reed, sapling, light flower) are flowers with their own ground or behaviour.
public class BlockFlower : Block
{
	private static float[] plantAABBOffset = new float[] { 0.2f, 0f, 0.2f, 0.8f, 0.8f, 0.8f };

	public BlockFlower(BlockType type) : base(type) { }

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddCrossFace(chunk, type, blockX, blockY, blockZ, x, y, z, blockLight, 0);
	}

	public override float[] GetAABBOffset(int metaData)
	{
		return plantAABBOffset;
	}

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		return direction == BlockFromDirection.Down && CanGrowOn(attachBlock.type);
	}

	protected virtual bool CanGrowOn(BlockType groundType)
	{
		return groundType == BlockType.GrassLand || groundType == BlockType.Dirt;
	}

	protected static bool IsCorrodedGround(BlockType groundType)
	{
		return groundType == BlockType.CorrodedDirt || groundType == BlockType.CorrodedDirtLight || groundType == BlockType.CorrodedDirtSurface;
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
