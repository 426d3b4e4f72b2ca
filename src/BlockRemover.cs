/*
 * Turns repeated dig requests on one world cell into timed progress and then removes the block,
 * spawning drops, updating fence links, lighting and neighbouring blocks. Digging is meant to be
 * called once per frame while the player holds dig on a cell; it accumulates a percentage scaled
 * by block hardness, player state and held tool, and calls DigBlockAt when the percentage reaches
 * 100. DigBlockAt handles sound, achievements, experience and chunk re-meshing flags around
 * RemoveBlockAt, which does the actual map change. diggingLocation, targetBlock, digPercentage and
 * lastDigTime carry the dig in progress between calls, and MATERIAL_SPEED_UP must be filled
 * through SetMaterialSpeedUp before any dig with a matching tool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockRemover
{
	/// <summary>
	/// If more than this many seconds pass between two Digging calls on the same cell, the
	/// accumulated progress is discarded.
	/// </summary>
	private const float DIG_COOL_TIME = 0.5f;
	private const float DIG_MAX_PERCENTAGE = 100f;
	private Map map;
	private World world;
	private Vector3i diggingLocation;
	private Block targetBlock;
	private float lastDigTime = 0f;
	private float digPercentage = 0f;
	private float digSpeed = 0f;
	/// <summary>
	/// Up, down, then the four horizontal neighbours in the order -x, +z, +x, -z; RemoveBlockAt
	/// only uses indices 2 to 5.
	/// </summary>
	private static readonly Vector3i[] blockAdjacentOffset = new Vector3i[]
	{
		new Vector3i(0, 1, 0),
		new Vector3i(0, -1, 0),
		new Vector3i(-1, 0, 0),
		new Vector3i(0, 0, 1),
		new Vector3i(1, 0, 0),
		new Vector3i(0, 0, -1)
	};
	/// <summary>
	/// Indexed by the integer value of an ItemMaterial; holds nothing until SetMaterialSpeedUp is
	/// called.
	/// </summary>
	private static float[] MATERIAL_SPEED_UP;

	public BlockRemover(World _world, Map _map)
	{
		this.world = _world;
		this.map = _map;
	}

	public static void SetMaterialSpeedUp(float[] materialSpeedUpList)
	{
		BlockRemover.MATERIAL_SPEED_UP = materialSpeedUpList;
	}

	public static float GetMaterialSpeedUp(ItemMaterial material)
	{
		return BlockRemover.MATERIAL_SPEED_UP[(int)material];
	}

	/// <summary>
	/// Returns the block being dug, or null when nothing exists there, the block cannot be dug, or
	/// it broke instantly. The first call on a new cell only sets up the dig and adds no progress.
	/// </summary>
	public Block Digging(Vector3i targetLocation)
	{
		// Incoming coordinates are offset by the world's centre axis on x and z before any lookup.
		targetLocation.x += MonoInstance<World>.instance.centerAxis.x;
		targetLocation.z += MonoInstance<World>.instance.centerAxis.z;
		float time = Time.time;
		if (targetLocation != this.diggingLocation)
		{
			if (!this.map.IsBlockExist(targetLocation.x, targetLocation.y, targetLocation.z))
			{
				return null;
			}
			this.diggingLocation = targetLocation;
			int chunkX = targetLocation.x >> Chunk.SIZE_X_BITS;
			int chunkZ = targetLocation.z >> Chunk.SIZE_Z_BITS;
			// Bit masks keep the cell's position inside its chunk, and the arithmetic shifts floor
			// negative coordinates, so x = -1 lands in chunk -1 at the last local column.
			int localX = targetLocation.x & Chunk.SIZE_X_MASK;
			int localY = targetLocation.y;
			int localZ = targetLocation.z & Chunk.SIZE_Z_MASK;
			this.digPercentage = 0f;
			this.targetBlock = this.map.GetChunk(chunkX, chunkZ).GetBlock(localX, localY, localZ);
			float blockHardness = this.targetBlock.GetBlockHardness();
			// Zero hardness breaks in one call without going through the progress bar.
			if (blockHardness == 0f)
			{
				if (this.targetBlock.CanDigging())
				{
					this.DigBlockAt(targetLocation);
				}
				return null;
			}
			// Percent per second with no modifiers; hardness 2 gives 33.333 %/s, so about 3
			// seconds to reach 100.
			this.digSpeed = 1f / blockHardness * 66.666f;
		}
		else if (time - this.lastDigTime > BlockRemover.DIG_COOL_TIME)
		{
			// A pause longer than the cool time restarts from zero; this call adds no progress.
			this.digPercentage = 0f;
		}
		else
		{
			if (!this.targetBlock.CanDigging())
			{
				return null;
			}
			DiggingType material = this.targetBlock.material;
			ItemToolProperty holdToolProperty = this.world.handHolder.HoldToolProperty;
			float speed = this.digSpeed;
			if (!this.world.player.isGrounded)
			{
				// Airborne and underwater penalties stack, so both together leave 0.04 of the
				// speed.
				speed *= 0.2f;
			}
			if (this.world.player.isInWater)
			{
				speed *= 0.2f;
			}
			// A tool matches when its ToolType byte equals the block's DiggingType byte.
			if (holdToolProperty != null && (byte)holdToolProperty.toolType == (byte)material)
			{
				speed *= BlockRemover.MATERIAL_SPEED_UP[(int)holdToolProperty.itemMaterial];
				if (holdToolProperty.toolType == ToolType.Saw)
				{
					speed *= this.world.player.skillManager.SawSpeedUp;
				}
				else if (holdToolProperty.toolType == ToolType.Pickaxe)
				{
					speed *= this.world.player.skillManager.PickaxeSpeedUp;
				}
			}
			else
			{
				// Without a matching tool, blocks that require one dig at a third of the speed,
				// and a sword still gets its 1.5x bonus.
				if (this.targetBlock.NeedSpecifiedTool())
				{
					speed *= 0.33f;
				}
				if (holdToolProperty != null && holdToolProperty.toolType == ToolType.Sword)
				{
					speed *= 1.5f;
				}
			}
			this.digPercentage += speed * Time.deltaTime;
			// The bar receives a 0 to 1 fraction; the frame that finishes the dig can pass
			// slightly over 1.
			MonoInstance<GameSceneController>.instance.diggingProgress.SetProgress(this.digPercentage / BlockRemover.DIG_MAX_PERCENTAGE);
			if (this.digPercentage >= BlockRemover.DIG_MAX_PERCENTAGE)
			{
				this.DigBlockAt(targetLocation);
			}
		}
		this.lastDigTime = Time.time;
		return this.targetBlock;
	}

	/// <summary>
	/// Breaks the block at world coordinates without timing, then flags the chunks whose meshes may
	/// show the change.
	/// </summary>
	public void DigBlockAt(Vector3i hitPoint)
	{
		if (!this.map.IsBlockExist(hitPoint.x, hitPoint.y, hitPoint.z))
		{
			return;
		}
		int chunkX = hitPoint.x >> Chunk.SIZE_X_BITS;
		int chunkZ = hitPoint.z >> Chunk.SIZE_Z_BITS;
		int localX = hitPoint.x & Chunk.SIZE_X_MASK;
		int localY = hitPoint.y;
		int localZ = hitPoint.z & Chunk.SIZE_Z_MASK;
		Chunk chunk = this.map.GetChunk(chunkX, chunkZ);
		Block block = chunk.GetBlock(localX, localY, localZ);
		ItemToolProperty holdToolProperty = this.world.handHolder.HoldToolProperty;
		if (!block.CanDigging())
		{
			return;
		}
		MonoInstance<AudioManager>.instance.PlayDigFinishAudio(block.material);
		if (GlobalData.achievementManager != null)
		{
			GlobalData.achievementManager.AddBreakedBlockCount(block.blockID, 1);
		}
		this.world.player.OnActionComplete(PlayerAction.Dig, 1f);
		this.world.player.skillManager.AddExperience(block.GetExperience());
		// Drops are granted when the block needs no specific tool or the held tool matches its
		// material.
		this.RemoveBlockAt(hitPoint.x, hitPoint.y, hitPoint.z, (!block.NeedSpecifiedTool() || (holdToolProperty != null && (byte)holdToolProperty.toolType == (byte)block.material)));
		// Clearing the remembered cell makes the next Digging call start a fresh dig instead of
		// continuing this one.
		this.diggingLocation = new Vector3i(0, -1, 0);
		if (MonoInstance<World>.instance.isTutorial)
		{
			MonoInstance<TutorialManager>.instance.CheckAndRevert(hitPoint);
		}
		chunk.markedUpdate = true;
		chunk.isBlockDirty = true;
		int offsetX = 0;
		int offsetZ = 0;
		// A cell on a chunk's low or high x edge also changes the neighbouring chunk's visible
		// faces, so that chunk is flagged when the adjacent cell is not solid, or when snow sits
		// on top of that solid neighbour.
		if ((hitPoint.x & Chunk.SIZE_X_MASK) == 0 && this.map.IsBlockExist(hitPoint.x - 1, hitPoint.y, hitPoint.z))
		{
			if (!this.map.GetBlock(hitPoint.x - 1, hitPoint.y, hitPoint.z).IsSolid())
			{
				this.map.GetChunk(chunkX - 1, chunkZ).markedUpdate = true;
				offsetX = -1;
			}
			else if (hitPoint.y < Chunk.SIZE_Y_MASK && this.map.GetBlockType(hitPoint.x - 1, hitPoint.y + 1, hitPoint.z) == BlockType.Snow)
			{
				this.map.GetChunk(chunkX - 1, chunkZ).markedUpdate = true;
			}
		}
		else if ((hitPoint.x & Chunk.SIZE_X_MASK) == Chunk.SIZE_X_MASK && this.map.IsBlockExist(hitPoint.x + 1, hitPoint.y, hitPoint.z))
		{
			if (!this.map.GetBlock(hitPoint.x + 1, hitPoint.y, hitPoint.z).IsSolid())
			{
				this.map.GetChunk(chunkX + 1, chunkZ).markedUpdate = true;
				offsetX = 1;
			}
			else if (hitPoint.y < Chunk.SIZE_Y_MASK && this.map.GetBlockType(hitPoint.x + 1, hitPoint.y + 1, hitPoint.z) == BlockType.Snow)
			{
				this.map.GetChunk(chunkX + 1, chunkZ).markedUpdate = true;
			}
		}
		if ((hitPoint.z & Chunk.SIZE_Z_MASK) == 0 && this.map.IsBlockExist(hitPoint.x, hitPoint.y, hitPoint.z - 1))
		{
			if (!this.map.GetBlock(hitPoint.x, hitPoint.y, hitPoint.z - 1).IsSolid())
			{
				this.map.GetChunk(chunkX, chunkZ - 1).markedUpdate = true;
				offsetZ = -1;
			}
			else if (hitPoint.y < Chunk.SIZE_Y_MASK && this.map.GetBlockType(hitPoint.x, hitPoint.y + 1, hitPoint.z - 1) == BlockType.Snow)
			{
				this.map.GetChunk(chunkX, chunkZ - 1).markedUpdate = true;
			}
		}
		else if ((hitPoint.z & Chunk.SIZE_Z_MASK) == Chunk.SIZE_Z_MASK && this.map.IsBlockExist(hitPoint.x, hitPoint.y, hitPoint.z + 1))
		{
			if (!this.map.GetBlock(hitPoint.x, hitPoint.y, hitPoint.z + 1).IsSolid())
			{
				this.map.GetChunk(chunkX, chunkZ + 1).markedUpdate = true;
				offsetZ = 1;
			}
			else if (hitPoint.y < Chunk.SIZE_Y_MASK && this.map.GetBlockType(hitPoint.x, hitPoint.y + 1, hitPoint.z + 1) == BlockType.Snow)
			{
				this.map.GetChunk(chunkX, chunkZ + 1).markedUpdate = true;
			}
		}
		// For a corner cell with open neighbours on both x and z, the diagonal chunk is flagged
		// too when the diagonal cell is open above a solid block or has a solid block above it.
		if (offsetX != 0 && offsetZ != 0 && ((this.map.IsBlockExist(hitPoint.x + offsetX, hitPoint.y, hitPoint.z + offsetZ) && !this.map.GetBlock(hitPoint.x + offsetX, hitPoint.y, hitPoint.z + offsetZ).IsSolid() && this.map.IsBlockExist(hitPoint.x + offsetX, hitPoint.y - 1, hitPoint.z + offsetZ) && this.map.GetBlock(hitPoint.x + offsetX, hitPoint.y - 1, hitPoint.z + offsetZ).IsSolid()) || (this.map.IsBlockExist(hitPoint.x + offsetX, hitPoint.y + 1, hitPoint.z + offsetZ) && this.map.GetBlock(hitPoint.x + offsetX, hitPoint.y + 1, hitPoint.z + offsetZ).IsSolid())))
		{
			this.map.GetChunk(chunkX + offsetX, chunkZ + offsetZ).markedUpdate = true;
		}
		// Any chunk whose isLightDirt flag was set during the removal is cleared and queued for
		// update here.
		List<Chunk> allChunks = this.map.GetAllChunks();
		for (int i = 0; i < allChunks.Count; i++)
		{
			Chunk loadedChunk = allChunks[i];
			if (loadedChunk.isLightDirt)
			{
				loadedChunk.isLightDirt = false;
				loadedChunk.markedUpdate = true;
			}
		}
	}

	/// <summary>
	/// Removes with drops granted as if the correct tool were used.
	/// </summary>
	public void RemoveBlockAt(int worldX, int worldY, int worldZ)
	{
		this.RemoveBlockAt(worldX, worldY, worldZ, true);
	}

	public void RemoveBlockAt(int worldX, int worldY, int worldZ, bool usedSpecifiedTool)
	{
		int chunkX = worldX >> Chunk.SIZE_X_BITS;
		int chunkZ = worldZ >> Chunk.SIZE_Z_BITS;
		int localX = worldX & Chunk.SIZE_X_MASK;
		int localY = worldY;
		int localZ = worldZ & Chunk.SIZE_Z_MASK;
		Chunk chunk = this.map.GetChunk(chunkX, chunkZ);
		Block block = chunk.GetBlock(localX, localY, localZ);
		// Metadata is read before the cell becomes air, since drop item and quantity depend on it.
		int blockMetaData = chunk.GetBlockMetaData(localX, localY, localZ);
		int dropItem = block.GetDropItem(blockMetaData);
		// A negative drop item means no drop; the extra drop is given regardless of the tool.
		if (usedSpecifiedTool && dropItem >= 0)
		{
			int dropQuantity = block.GetDropQuantity(blockMetaData);
			MonoInstance<FallObjectController>.instance.CreateFallObject(PhysicsHelper.GetBlockAABB(worldX, worldY, worldZ, false), dropItem, dropQuantity);
		}
		dropItem = block.GetExtraDropItem(blockMetaData);
		if (dropItem >= 0)
		{
			MonoInstance<FallObjectController>.instance.CreateFallObject(PhysicsHelper.GetBlockAABB(worldX, worldY, worldZ, false), dropItem);
		}
		// A failing destroy hook is logged and removal continues.
		try
		{
			block.OnBlockDestroy(this.world, worldX, worldY, worldZ);
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message + "\n" + ex.StackTrace);
		}
		if (block.IsSolid() || block.type == BlockType.Fence || block.type == BlockType.FenceGate)
		{
			for (int i = 0; i < 4; i++)
			{
				// For each horizontal neighbour that is a fence, the bit (i + 2) % 4 is cleared,
				// the direction opposite to i in the same order; for i = 0 the fence at x - 1
				// loses bit 2 (value 4).
				int offsetIndex = 2 + i;
				if (this.map.IsBlockExist(worldX + BlockRemover.blockAdjacentOffset[offsetIndex].x, worldY + BlockRemover.blockAdjacentOffset[offsetIndex].y, worldZ + BlockRemover.blockAdjacentOffset[offsetIndex].z))
				{
					Block adjacentBlock = this.map.GetBlock(worldX + BlockRemover.blockAdjacentOffset[offsetIndex].x, worldY + BlockRemover.blockAdjacentOffset[offsetIndex].y, worldZ + BlockRemover.blockAdjacentOffset[offsetIndex].z);
					if (adjacentBlock.type == BlockType.Fence)
					{
						int metaData = this.map.GetBlockMetaData(worldX + BlockRemover.blockAdjacentOffset[offsetIndex].x, worldY + BlockRemover.blockAdjacentOffset[offsetIndex].y, worldZ + BlockRemover.blockAdjacentOffset[offsetIndex].z);
						metaData &= ~(1 << (i + 2) % 4);
						this.map.SetBlockMetaData(worldX + BlockRemover.blockAdjacentOffset[offsetIndex].x, worldY + BlockRemover.blockAdjacentOffset[offsetIndex].y, worldZ + BlockRemover.blockAdjacentOffset[offsetIndex].z, metaData);
					}
				}
			}
		}
		if (MonoInstance<World>.instance.isTutorial)
		{
			MonoInstance<TutorialManager>.instance.InsertBlock(block.type);
		}
		// The cell becomes air before lighting is recalculated, so the light passes see the opened
		// space.
		chunk.SetBlockType(localX, localY, localZ, BlockType.Air);
		chunk.isBlockDirty = true;
		if (block.RenderAsNormalBlock())
		{
			// Digging at or above the column's recorded height can lower it, so the height map is
			// refreshed first.
			if (localY >= chunk.GetHeight(localX, localZ))
			{
				chunk.UpdateHeightMap(localX, localZ);
			}
			int height = chunk.GetHeight(localX, localZ);
			if (height < worldY)
			{
				// Sky light now reaches every cell from the dug one down to the new height; worldY
				// 10 with new height 6 recalculates y = 10, 9, 8, 7.
				for (int j = worldY; j > height; j--)
				{
					this.world.lightProcessor.RecalculateSkyLightAround(worldX, j, worldZ);
				}
			}
			else
			{
				this.world.lightProcessor.RecalculateSkyLightAround(worldX, worldY, worldZ);
				this.world.lightProcessor.RecalculateBlockLightAround(worldX, worldY, worldZ);
			}
		}
		// Removing one of these block types also recalculates block light at the cell with a final
		// argument of 0.
		if (block.type == BlockType.Fire || block.type == BlockType.Torch || block.type == BlockType.Furnance || block.type == BlockType.Oven || block.type == BlockType.LightFlower)
		{
			this.world.lightProcessor.RecalculateBlockLightAround(worldX, worldY, worldZ, 0);
		}
		// Each of the six neighbours is told from which side the block was removed; the block at x
		// - 1 sees the removed cell on its Right.
		this.world.map.SetBlockAfterDigging(worldX - 1, worldY, worldZ, BlockFromDirection.Right);
		this.world.map.SetBlockAfterDigging(worldX + 1, worldY, worldZ, BlockFromDirection.Left);
		this.world.map.SetBlockAfterDigging(worldX, worldY - 1, worldZ, BlockFromDirection.Up);
		this.world.map.SetBlockAfterDigging(worldX, worldY + 1, worldZ, BlockFromDirection.Down);
		this.world.map.SetBlockAfterDigging(worldX, worldY, worldZ - 1, BlockFromDirection.Forward);
		this.world.map.SetBlockAfterDigging(worldX, worldY, worldZ + 1, BlockFromDirection.Back);
	}
}
