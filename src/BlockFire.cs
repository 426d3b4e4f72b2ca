/*
 * Each UpdateTick reads the age from meta data. It either removes the fire and its light, or
 * stores age+1 and tries one random neighbour. A neighbour that can burn catches with one chance
 * in SPREAD_PROBABILITY and becomes new fire of age 0.
 */
using UnityEngine;

// Fire: its meta data is its age. It stands on a solid top or clings to something burnable beside it, and goes
// out when it has neither or reaches MAX_AGE; each tick it may set one burnable neighbour alight.
public class BlockFire : Block
{
	const int MAX_AGE = 15;
	const int SPREAD_PROBABILITY = 2;

	public BlockFire(BlockType type) : base(type) { }

	public bool CanBlockCatchFire(Map map, int worldX, int worldY, int worldZ)
	{
		// IsBlockExist guards the map's edge, so a position off the map never counts as burnable.
		return map.IsBlockExist(worldX, worldY, worldZ) && map.GetBlock(worldX, worldY, worldZ).CanBurn();
	}

	/// <summary>
	/// Only solidity is tested, so any solid block below counts as a top surface.
	/// </summary>
	public bool DoesBlockHaveSolidTopSurface(Map map, int worldX, int worldY, int worldZ)
	{
		return map.IsBlockExist(worldX, worldY, worldZ) && map.GetBlock(worldX, worldY, worldZ).IsSolid();
	}

	private bool HasBurnableNeighbour(Map map, Vector3i blockPos)
	{
		for (int i = 0; i < Vector3i.Directions.Length; i++)
		{
			Vector3i pos = blockPos + Vector3i.Directions[i];
			if (CanBlockCatchFire(map, pos.x, pos.y, pos.z))
			{
				return true;
			}
		}
		return false;
	}

	public override bool NeedUpdate()
	{
		return true;
	}

	public override void UpdateTick(World world, Chunk chunk, int x, int y, int z)
	{
		Map map = world.map;
		Vector3i blockPos = new Vector3i((chunk.chunkX << Chunk.SIZE_X_BITS) + x, y, (chunk.chunkZ << Chunk.SIZE_Z_BITS) + z);
		int age = chunk.GetBlockMetaData(x, y, z);
		// An age of 15 ends the fire at once. A younger fire survives only with a solid block
		// under it or a burnable block in any of Vector3i.Directions.
		if (age >= MAX_AGE || (!DoesBlockHaveSolidTopSurface(map, blockPos.x, y - 1, blockPos.z) && !HasBurnableNeighbour(map, blockPos)))
		{
			chunk.SetBlockType(x, y, z, BlockType.Air);
			chunk.SetBlockMetaData(x, y, z, 0);
			// Light is recalculated with 0 because the light source is gone.
			world.lightProcessor.RecalculateBlockLightAround(blockPos.x, y, blockPos.z, 0);
			chunk.markedUpdate = true;
			return;
		}
		chunk.SetBlockMetaData(x, y, z, age + 1);
		// The age is already stored before the spread roll, so a fire ages even when it does not
		// spread.
		Vector3i pos = blockPos + Vector3i.Directions[world.worldRandom.Next(Vector3i.Directions.Length)];
		if (!CanBlockCatchFire(map, pos.x, pos.y, pos.z) || world.worldRandom.Next(SPREAD_PROBABILITY) != 0)
		{
			return;
		}
		// The burnable block is removed before Fire is written, then its light is recalculated
		// with 15 for the new source.
		world.blockRemover.RemoveBlockAt(pos.x, pos.y, pos.z, false);
		map.SetBlockType(pos.x, pos.y, pos.z, BlockType.Fire);
		map.SetBlockMetaData(pos.x, pos.y, pos.z, 0);
		world.lightProcessor.RecalculateBlockLightAround(pos.x, pos.y, pos.z, 15);
		// The target may lie in another chunk, so its chunk is looked up from world coordinates.
		map.GetChunk(pos.x >> Chunk.SIZE_X_BITS, pos.z >> Chunk.SIZE_Z_BITS).markedUpdate = true;
	}

	public override bool CanPlaceBlockAt(Block attachBlock, BlockFromDirection direction)
	{
		return attachBlock.CanAttachFire() && (attachBlock.IsSolid() || attachBlock.CanBurn());
	}

	public override void GenBlockMesh(MeshGenerator meshGenerator, Map map, int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z, byte blockLight)
	{
		meshGenerator.AddFire(chunk, blockX, blockY, blockZ, x, y, z, blockLight);
	}

	public override int GetDropItem(int metaData)
	{
		// -1 drops nothing, as in the other blocks.
		return -1;
	}
}
