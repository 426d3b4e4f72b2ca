/*
 * NeedUpdate opts the crop into update ticks. UpdateTick checks for farmland beneath and reads its
 * wet flag from that block's meta data, then raises the stage and sets the chunk's markedUpdate.
 * The mesh passes the stage to the cross-face builder, and placement and digging tie the crop to
 * the farmland under it.
 */
using UnityEngine;

// A plant sown on farmland: its meta data is its growth stage, from 0 up to maxMetaData (ripe). Each update
// tick it grows one stage with a chance of 1 in growthProbability, or 1 in growthWetProbability on wet farmland.
public class BlockCrop : Block
{
	private int maxMetaData;
	private int growthProbability;
	private int growthWetProbability;

	/// <summary>
	/// The same box is returned for every growth stage.
	/// </summary>
	private static float[] cropAABBOffset = new float[] { 0f, 0f, 0f, 1f, 0.5f, 1f };

	public BlockCrop(BlockType type, int maxMetaData, int growthProbability, int growthWetProbability) : base(type)
	{
		this.maxMetaData = maxMetaData;
		this.growthProbability = growthProbability;
		this.growthWetProbability = growthWetProbability;
	}

	public BlockCrop(BlockType type, DiggingType material, int maxMetaData, int growthProbability, int growthWetProbability) : base(type, material)
	{
		this.maxMetaData = maxMetaData;
		this.growthProbability = growthProbability;
		this.growthWetProbability = growthWetProbability;
	}

	public override bool NeedUpdate()
	{
		return true;
	}

	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
	{
		int metaData = chunk.GetBlockMetaData(x, y, z);
		// y < 1 guards the y - 1 read below; a ripe crop, or one not standing on farmland, stops
		// growing.
		if (metaData >= maxMetaData || y < 1 || chunk.GetBlockType(x, y - 1, z) != BlockType.FarmLand)
		{
			return;
		}
		// Farmland meta data 1 means wet. A smaller probability number means faster growth: 3
		// gives Next(3) a 1 in 3 chance of returning 0 each tick.
		int probability = chunk.GetBlockMetaData(x, y - 1, z) == 1 ? growthWetProbability : growthProbability;
		if (world.worldRandom.Next(probability) != 0)
		{
			return;
		}
		chunk.SetBlockMetaData(x, y, z, metaData + 1);
		chunk.markedUpdate = true;
	}

	protected bool IsRipe(int metaData)
	{
		return metaData >= maxMetaData;
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddCrossFace(chunk, type, blockX, blockY, blockZ, x, y, z, blockLight, chunk.GetBlockMetaData(x, y, z));
	}

	public override float[] GetAABBOffset(int metaData)
	{
		return cropAABBOffset;
	}

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		return direction == BlockFromDirection.Down && attachBlock.type == BlockType.FarmLand;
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
