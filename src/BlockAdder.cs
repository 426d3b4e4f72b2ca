/*
 * Places the currently selected block type into the map where a ray hit. It turns the hit point
 * into map coordinates and picks a target cell from the struck face. It rejects the placement if
 * any rule fails: the cell is taken, it overlaps the player or an entity, no neighbour supports
 * the block, or the tutorial refuses it. Otherwise it writes metadata and type into the owning
 * chunk, then handles multi-cell blocks, lighting, fence links and chunk update flags.
 * ChangeCurrentBlockType sets the addBlockType field that later AddBlockAt calls place.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockAdder
{
	private Map map;

	private World world;

	/// <summary>
	/// Type placed by AddBlockAt until ChangeCurrentBlockType replaces it; it indexes Block.blocks,
	/// and a null entry there makes placement fail.
	/// </summary>
	private BlockType addBlockType = BlockType.GrassLand;

	public BlockAdder(World _world, Map _map)
	{
		this.world = _world;
		this.map = _map;
	}

	/// <summary>
	/// Six neighbour offsets indexed by direction 0 to 5; the same index is cast to
	/// BlockFromDirection for CanPlaceBlockAt, and entries 2 to 5 are the horizontal ones walked by
	/// the fence pass.
	/// </summary>
	private static Vector3i[] blockAdjacentOffset = new Vector3i[]
	{
		new Vector3i(0, 1, 0),
		new Vector3i(0, -1, 0),
		new Vector3i(-1, 0, 0),
		new Vector3i(0, 0, 1),
		new Vector3i(1, 0, 0),
		new Vector3i(0, 0, -1)
	};

	/// <summary>
	/// Metadata stored for directional blocks, indexed by the direction of the supporting neighbour
	/// found in AddBlockAt.
	/// </summary>
	private static int[] blockAdjacentMetaData = new int[]
	{
		6,
		5,
		4,
		2,
		3,
		1
	};

	/// <summary>
	/// Per-direction bit position, counted from 1, for vine metadata; AddBlockAt stores 1 shifted
	/// by this value minus one.
	/// </summary>
	private static int[] blockVineAdjacentMetaData = new int[]
	{
		6,
		5,
		2,
		1,
		4,
		3
	};

	public void ChangeCurrentBlockType(BlockType type)
	{
		this.addBlockType = type;
	}

	/// <summary>
	/// Returns true only when a block was written; every false return up to the tutorial check
	/// leaves the map untouched.
	/// </summary>
	public bool AddBlockAt(Vector3 rayHitPos)
	{
		int hitX = MathHelper.FastFloor(rayHitPos.x);
		int hitY = MathHelper.FastFloor(rayHitPos.y);
		int hitZ = MathHelper.FastFloor(rayHitPos.z);
		// Fractions of the hit point inside its cell, in 0..1, taken before the coordinates are
		// shifted so the face test below can use them.
		float fracX = rayHitPos.x - hitX;
		float fracY = rayHitPos.y - hitY;
		float fracZ = rayHitPos.z - hitZ;
		// Adding centerAxis moves the floored render-space coordinates into map coordinates; relX
		// and relZ later subtract it again to compare with the player position.
		hitX += MonoInstance<World>.instance.centerAxis.x;
		hitY += MonoInstance<World>.instance.centerAxis.y;
		hitZ += MonoInstance<World>.instance.centerAxis.z;
		if (!this.map.IsBlockExist(hitX, hitY, hitZ))
		{
			return false;
		}
		int x = hitX;
		int y = hitY;
		int z = hitZ;
		Block hitBlock = this.map.GetBlock(hitX, hitY, hitZ);
		int metaData = 0;
		int faceOffset = 0;
		Block addBlock = Block.blocks[(int)this.addBlockType];
		if (addBlock == null)
		{
			return false;
		}
		// Clicking a replaceable block with its own type does nothing instead of overwriting it
		// with itself.
		if (hitBlock.IsReplaceable() && addBlock.type == hitBlock.type)
		{
			return false;
		}
		// Non-replaceable hits place next to the struck face. Fire, WaterLily and WaterLilyPad
		// always go next to the hit cell, even when it is replaceable. Other types replace a
		// replaceable hit cell in place, with faceOffset left at 0.
		if (!hitBlock.IsReplaceable() || addBlock.type == BlockType.Fire || addBlock.type == BlockType.WaterLily || addBlock.type == BlockType.WaterLilyPad)
		{
			float[] aabbOffset = hitBlock.GetAABBOffset(this.map.GetBlockMetaData(hitX, hitY, hitZ));
			// Normalizes the hit fraction to the block's own AABB and recentres it to -0.5..0.5,
			// so the axis with the largest magnitude is the face hit. Example: a full-cube box
			// 0..1 with fractions (0.3, 0.999, 0.6) gives (-0.2, 0.499, 0.1), so Y wins, y
			// increments and faceOffset becomes 1.
			fracX = (fracX - aabbOffset[0]) / (aabbOffset[3] - aabbOffset[0]) - 0.5f;
			fracY = (fracY - aabbOffset[1]) / (aabbOffset[4] - aabbOffset[1]) - 0.5f;
			fracZ = (fracZ - aabbOffset[2]) / (aabbOffset[5] - aabbOffset[2]) - 0.5f;
			float absX = Mathf.Abs(fracX);
			float absY = Mathf.Abs(fracY);
			float absZ = Mathf.Abs(fracZ);
			// Strict comparisons send ties between axes to the final Z branch. Each faceOffset is
			// the direction index pointing from the new cell back to the hit block, e.g. x++ gives
			// 2, whose offset is (-1,0,0).
			if (absX > absY && absX > absZ)
			{
				if (fracX > 0f)
				{
					x++;
					faceOffset = 2;
				}
				else
				{
					x--;
					faceOffset = 4;
				}
			}
			else if (absY > absX && absY > absZ)
			{
				if (fracY > 0f)
				{
					y++;
					faceOffset = 1;
				}
				else
				{
					y--;
					faceOffset = 0;
				}
			}
			else if (fracZ > 0f)
			{
				z++;
				faceOffset = 5;
			}
			else
			{
				z--;
				faceOffset = 3;
			}
		}
		if (!this.map.IsBlockExist(x, y, z))
		{
			return false;
		}
		// The target cell's box must not overlap the player or any entity in any list of
		// usingEntityTable.
		AABB blockAABB = PhysicsHelper.GetBlockAABB(x, y, z, false);
		if (MonoInstance<World>.instance.player.aabb.intersectWith(blockAABB))
		{
			return false;
		}
		for (int i = 0; i < MonoInstance<AnimalCreator>.instance.usingEntityTable.Length; i++)
		{
			for (int j = 0; j < MonoInstance<AnimalCreator>.instance.usingEntityTable[i].Count; j++)
			{
				if (MonoInstance<AnimalCreator>.instance.usingEntityTable[i][j].aabb.intersectWith(blockAABB))
				{
					return false;
				}
			}
		}
		// These three types need an empty cell, not merely a replaceable one.
		if (addBlock.type == BlockType.Fire || addBlock.type == BlockType.WaterLily || addBlock.type == BlockType.WaterLilyPad)
		{
			if (this.map.GetBlockType(x, y, z) != BlockType.None)
			{
				return false;
			}
		}
		// Door tops are only created as the upper half of a placed door, never on their own.
		if (addBlock.type == BlockType.WoodDoorTop || addBlock.type == BlockType.IronDoorTop)
		{
			return false;
		}
		// A door also claims the cell above, which must be empty when y is below
		// Chunk.SIZE_Y_MASK.
		if (addBlock.type == BlockType.WoodDoor || addBlock.type == BlockType.IronDoor)
		{
			if (y < Chunk.SIZE_Y_MASK && this.map.GetBlockType(x, y + 1, z) != BlockType.None)
			{
				return false;
			}
		}
		// Searches for a supporting neighbour, starting with direction faceOffset (the clicked
		// block) and rotating through the rest. The first neighbour accepted by CanPlaceBlockAt
		// sets metaData and ends the search. Neighbours failing IsBlockExist are skipped, and
		// reaching the sixth without success rejects the placement.
		for (int i = 0; i < 6; i++)
		{
			int dir = (i + faceOffset) % 6;
			if (!this.map.IsBlockExist(x + BlockAdder.blockAdjacentOffset[dir].x, y + BlockAdder.blockAdjacentOffset[dir].y, z + BlockAdder.blockAdjacentOffset[dir].z))
			{
				if (i == 5)
				{
					return false;
				}
			}
			else
			{
				Block adjacentBlock = this.map.GetBlock(x + BlockAdder.blockAdjacentOffset[dir].x, y + BlockAdder.blockAdjacentOffset[dir].y, z + BlockAdder.blockAdjacentOffset[dir].z);
				if (addBlock.CanPlaceBlockAt(adjacentBlock, (BlockFromDirection)dir))
				{
					if (addBlock.IsDirectional())
					{
						metaData = BlockAdder.blockAdjacentMetaData[dir];
					}
					else if (addBlock.type == BlockType.Vine)
					{
						// Shift binds looser than subtraction, so this is 1 << (value - 1); for
						// dir 0 the table gives 6 and metaData becomes 32.
						metaData = 1 << BlockAdder.blockVineAdjacentMetaData[dir] - 1;
					}
					else if (addBlock.HasFrontFace())
					{
						// Front-facing blocks take their facing from the horizontal offset of the
						// new cell from the player, in render space. Example: relX 5, player x 2
						// and dz 1 give dx 3, which dominates and is positive, so metaData is 4.
						Vector3 pos = MonoInstance<World>.instance.player.pos;
						int relX = x - MonoInstance<World>.instance.centerAxis.x;
						int relZ = z - MonoInstance<World>.instance.centerAxis.z;
						float dx = relX - pos.x;
						float dz = relZ - pos.z;
						if (Mathf.Abs(dx) > Mathf.Abs(dz))
						{
							if (dx > 0f)
							{
								metaData = 4;
							}
							else
							{
								metaData = 3;
							}
						}
						else if (dz > 0f)
						{
							metaData = 2;
						}
						else
						{
							metaData = 1;
						}
					}
					break;
				}
				if (i == 5)
				{
					return false;
				}
			}
		}
		// Chunks are indexed only by X and Z, so y is used directly as the local Y.
		int chunkX = x >> Chunk.SIZE_X_BITS;
		int chunkZ = z >> Chunk.SIZE_Z_BITS;
		int localX = x & Chunk.SIZE_X_MASK;
		int localY = y;
		int localZ = z & Chunk.SIZE_Z_MASK;
		Chunk chunk = this.map.GetChunk(chunkX, chunkZ);
		// Re-reads the block at the final target, which may differ from the clicked one, and
		// requires it to be replaceable and of a different type.
		hitBlock = chunk.GetBlock(localX, localY, localZ);
		if (!hitBlock.IsReplaceable() || addBlock.type == hitBlock.type)
		{
			return false;
		}
		// For beds, headDir maps the facing metadata to the neighbour cell that receives BedHead,
		// e.g. metaData 1 gives headDir 5, the cell at z - 1. metaData 0 leaves headDir 0, the
		// cell above. That cell must exist and be empty.
		int headDir = 0;
		if (addBlock.type == BlockType.BedFeet)
		{
			if (metaData == 1)
			{
				headDir = 5;
			}
			else if (metaData == 2)
			{
				headDir = 3;
			}
			else if (metaData == 3)
			{
				headDir = 2;
			}
			else if (metaData == 4)
			{
				headDir = 4;
			}
			if (!this.map.IsBlockExist(x + BlockAdder.blockAdjacentOffset[headDir].x, y + BlockAdder.blockAdjacentOffset[headDir].y, z + BlockAdder.blockAdjacentOffset[headDir].z) || this.map.GetBlockType(x + BlockAdder.blockAdjacentOffset[headDir].x, y + BlockAdder.blockAdjacentOffset[headDir].y, z + BlockAdder.blockAdjacentOffset[headDir].z) != BlockType.None)
			{
				return false;
			}
		}
		// The tutorial check is the last veto before the map is first changed.
		if (this.world.isTutorial)
		{
			if (!MonoInstance<TutorialManager>.instance.CheckBuildingComplete(this.addBlockType, new Vector3i(x, y, z)))
			{
				return false;
			}
		}
		// Water at the target is removed through the block remover before the new block is
		// written.
		if (hitBlock.type == BlockType.Water)
		{
			MonoInstance<World>.instance.blockRemover.RemoveBlockAt(x, y, z, true);
		}
		// Metadata is written before the type; doors copy it to the upper cell, and all other
		// blocks get 0 so no stale value survives.
		if (addBlock.IsDirectional() || addBlock.type == BlockType.Vine || addBlock.HasFrontFace())
		{
			if (metaData < 0)
			{
				return false;
			}
			chunk.SetBlockMetaData(localX, localY, localZ, metaData);
			if (this.addBlockType == BlockType.WoodDoor || this.addBlockType == BlockType.IronDoor)
			{
				chunk.SetBlockMetaData(localX, localY + 1, localZ, metaData);
			}
		}
		else
		{
			chunk.SetBlockMetaData(localX, localY, localZ, 0);
		}
		MonoInstance<AudioManager>.instance.PlayDigFinishAudio(addBlock.material);
		chunk.SetBlockType(localX, localY, localZ, this.addBlockType);
		if (chunk.maxPrecipitationHeight < localY)
		{
			chunk.maxPrecipitationHeight = localY;
		}
		if (this.addBlockType == BlockType.WoodDoor)
		{
			chunk.SetBlockType(localX, localY + 1, localZ, BlockType.WoodDoorTop);
		}
		if (this.addBlockType == BlockType.IronDoor)
		{
			chunk.SetBlockType(localX, localY + 1, localZ, BlockType.IronDoorTop);
		}
		// The bed head is written through the map with world coordinates because it may fall in a
		// neighbouring chunk, unlike the door top, which stays in this chunk's column.
		if (this.addBlockType == BlockType.BedFeet)
		{
			this.map.SetBlockType(x + BlockAdder.blockAdjacentOffset[headDir].x, y + BlockAdder.blockAdjacentOffset[headDir].y, z + BlockAdder.blockAdjacentOffset[headDir].z, BlockType.BedHead);
			this.map.SetBlockMetaData(x + BlockAdder.blockAdjacentOffset[headDir].x, y + BlockAdder.blockAdjacentOffset[headDir].y, z + BlockAdder.blockAdjacentOffset[headDir].z, metaData);
		}
		if (this.world.isTutorial)
		{
			MonoInstance<TutorialManager>.instance.InsertPlacedBlock(this.addBlockType);
			if (this.addBlockType == BlockType.Wheat)
			{
				MonoInstance<TutorialManager>.instance.WheatPos = new Vector3i(x, y, z);
			}
			if (this.addBlockType == BlockType.Oven)
			{
				MonoInstance<TutorialManager>.instance.OvenPos = new Vector3i(x, y, z);
			}
		}
		// OnBlockAdd runs after the type is set, so the block is already present at x, y, z.
		addBlock.OnBlockAdd(this.world, x, y, z);
		// For normally rendered blocks above the column's stored height, sky light is recalculated
		// from the old height up to localY and the height is raised. Otherwise light around the
		// cell is recalculated with 0.
		if (addBlock.RenderAsNormalBlock())
		{
			int height = chunk.GetHeight(localX, localZ);
			if (localY > height)
			{
				this.world.lightProcessor.RecalculateSkyLightAroundOnTop(x, z, height, localY);
				chunk.SetHeight(localX, localZ, localY);
			}
			else
			{
				this.world.lightProcessor.RecalculateSkyLightAround(x, y, z, 0);
			}
		}
		// Torch and Fire pass 15 to the block-light recalculation, LightFlower 11; solid blocks
		// then pass 0 and clear the cell's sky light.
		if (this.addBlockType == BlockType.Torch || this.addBlockType == BlockType.Fire)
		{
			this.world.lightProcessor.RecalculateBlockLightAround(x, y, z, 15);
		}
		else if (this.addBlockType == BlockType.LightFlower)
		{
			this.world.lightProcessor.RecalculateBlockLightAround(x, y, z, 11);
		}
		if (addBlock.IsSolid())
		{
			this.world.lightProcessor.RecalculateBlockLightAround(x, y, z, 0);
			chunk.SetSkyLight(localX, localY, localZ, 0);
		}
		// Links fences in the four horizontal directions. A new fence starts from metadata 0 and
		// sets bit i for each solid, fence or gate neighbour, and any fence neighbour gets the
		// opposite bit (i + 2) % 4. Example: i 0 is direction 2, offset x - 1; the fence there
		// gets bit 2, which stands for direction 4 and points back at the new cell.
		if (addBlock.IsSolid() || addBlock.type == BlockType.Fence || addBlock.type == BlockType.FenceGate)
		{
			if (addBlock.type == BlockType.Fence)
			{
				this.map.SetBlockMetaData(x, y, z, 0);
			}
			for (int i = 0; i < 4; i++)
			{
				int dir = 2 + i;
				if (this.map.IsBlockExist(x + BlockAdder.blockAdjacentOffset[dir].x, y + BlockAdder.blockAdjacentOffset[dir].y, z + BlockAdder.blockAdjacentOffset[dir].z))
				{
					Block neighbor = this.map.GetBlock(x + BlockAdder.blockAdjacentOffset[dir].x, y + BlockAdder.blockAdjacentOffset[dir].y, z + BlockAdder.blockAdjacentOffset[dir].z);
					if (addBlock.type == BlockType.Fence)
					{
						if (neighbor.IsSolid() || neighbor.type == BlockType.Fence || neighbor.type == BlockType.FenceGate)
						{
							int fenceMeta = this.map.GetBlockMetaData(x, y, z);
							fenceMeta |= 1 << i;
							this.map.SetBlockMetaData(x, y, z, fenceMeta);
						}
					}
					if (neighbor.type == BlockType.Fence)
					{
						int neighborMeta = this.map.GetBlockMetaData(x + BlockAdder.blockAdjacentOffset[dir].x, y + BlockAdder.blockAdjacentOffset[dir].y, z + BlockAdder.blockAdjacentOffset[dir].z);
						neighborMeta |= 1 << ((i + 2) % 4);
						this.map.SetBlockMetaData(x + BlockAdder.blockAdjacentOffset[dir].x, y + BlockAdder.blockAdjacentOffset[dir].y, z + BlockAdder.blockAdjacentOffset[dir].z, neighborMeta);
					}
				}
			}
		}
		// Marks this chunk for update. A cell on a chunk's X or Z edge also marks the chunk across
		// that edge, and a corner cell also marks the diagonal chunk. Example: local x 0 with
		// local z SIZE_Z_MASK marks chunks at (-1,0), (0,+1) and (-1,+1) relative to this one.
		chunk.markedUpdate = true;
		chunk.isBlockDirty = true;
		int chunkOffsetX = 0;
		int chunkOffsetZ = 0;
		if ((x & Chunk.SIZE_X_MASK) == 0)
		{
			this.map.GetChunk(chunkX - 1, chunkZ).markedUpdate = true;
			chunkOffsetX = -1;
		}
		else if ((x & Chunk.SIZE_X_MASK) == Chunk.SIZE_X_MASK)
		{
			this.map.GetChunk(chunkX + 1, chunkZ).markedUpdate = true;
			chunkOffsetX = 1;
		}
		if ((z & Chunk.SIZE_Z_MASK) == 0)
		{
			this.map.GetChunk(chunkX, chunkZ - 1).markedUpdate = true;
			chunkOffsetZ = -1;
		}
		else if ((z & Chunk.SIZE_Z_MASK) == Chunk.SIZE_Z_MASK)
		{
			this.map.GetChunk(chunkX, chunkZ + 1).markedUpdate = true;
			chunkOffsetZ = 1;
		}
		if (chunkOffsetX != 0 && chunkOffsetZ != 0)
		{
			this.map.GetChunk(chunkX + chunkOffsetX, chunkZ + chunkOffsetZ).markedUpdate = true;
		}
		// Every chunk in the map with isLightDirt set has the flag cleared and is marked for
		// update, one pass over all chunks per placement.
		List<Chunk> allChunks = this.map.GetAllChunks();
		for (int j = 0; j < allChunks.Count; j++)
		{
			Chunk dirtyChunk = allChunks[j];
			if (dirtyChunk.isLightDirt)
			{
				dirtyChunk.isLightDirt = false;
				dirtyChunk.markedUpdate = true;
			}
		}
		return true;
	}
}
