using UnityEngine;

// A fence gate: meta data 1-4 is a closed gate facing that way (set by BlockAdder), 5-8 the same gate open.
// Tapping it opens or closes it.
public class BlockFenceGate : Block
{
	private static float[][] gateAABBOffset = new float[][] {
		new float[] { 0f, 0f, 0f, 1f, 1f, 1f },
		new float[] { 0f, 0f, 0.4f, 1f, 1f, 0.6f },
		new float[] { 0.4f, 0f, 0f, 0.6f, 1f, 1f },
		new float[] { 0f, 0f, 0f, 0.15f, 1f, 1f },
		new float[] { 0f, 0f, 0f, 1f, 1f, 0.15f }
	};

	public BlockFenceGate(BlockType type, DiggingType material) : base(type, material) { }

	public override bool OnHit(AABB hitAABB)
	{
		World world = MonoInstance<World>.instance;
		Vector3i pos = (Vector3i)hitAABB.getPos();
		pos += world.centerAxis;
		int metaData = world.map.GetBlockMetaData(pos.x, pos.y, pos.z);
		// A gate with meta data 0 has no facing and does not open; the tap is not handled.
		if (metaData < 1)
		{
			return false;
		}
		// Closed 1-4 and open 5-8 swap, e.g. 2→6 and 6→2.
		world.map.SetBlockMetaData(pos.x, pos.y, pos.z, metaData > 4 ? metaData - 4 : metaData + 4);
		world.map.GetChunk(pos.x >> Chunk.SIZE_X_BITS, pos.z >> Chunk.SIZE_Z_BITS).markedUpdate = true;
		return true;
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddFenceGate(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
	}

	// closed: the gate across the block; open: only the side where the opened wings lie
	public override float[] GetAABBOffset(int metaData)
	{
		if (metaData < 1 || metaData > 8)
		{
			return gateAABBOffset[0];
		}
		// Closed 1-2 → box 1, 3-4 → box 2; open 5-6 → box 3, 7-8 → box 4.
		return gateAABBOffset[metaData > 4 ? (metaData <= 6 ? 3 : 4) : (metaData <= 2 ? 1 : 2)];
	}
}
