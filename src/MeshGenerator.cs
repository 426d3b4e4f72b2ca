/*
 * Builds per-chunk render data for a block world. For every cell that does not render as a normal
 * block, it first lets that block emit its own shape through the public Add methods, then emits
 * the faces of solid neighbours that look into the cell, so solid faces exist only where they
 * border such a cell. All geometry ends in AddBlockFace (ambient occlusion plus smoothed
 * per-vertex light) or AddBlockFaceSimple (one flat light value). Each appends four vertices,
 * colours, UVs and six indices to the chunk lists chosen by the block type's texture index. Many
 * fields are scratch state: a caller fills the occlusion and light arrays, the tint, the UV flags
 * or the liquid heights, emits faces, then resets what it changed, so that set-emit-reset order
 * matters. A finished chunk has needGenMesh cleared and is queued on the map under a lock.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One instance keeps mutable scratch fields that its face-emitting methods read. The Add methods
/// that change isSetUV, isReverseUV_U or blockColorMultiplier set them back before they return.
/// </summary>
public class MeshGenerator : IMeshGenerator
{
	/// <summary>
	/// Indexes every per-direction table below (sideAOOffset, cornerAOOffset, blockOffset,
	/// blockOffsetAroundPoint, pointOffset, faceColorRatio and the face metadata tables). The chunk
	/// loop casts its counter into this enum and uses the same counter on Vector3i.Directions, so
	/// this numbering, those tables and that array must keep one order.
	/// </summary>
	private enum AdjacentFaceDirection
	{
		Forward = 0,
		Back = 1,
		Right = 2,
		Left = 3,
		Top = 4,
		Bottom = 5
	}

	/// <summary>
	/// Runs GenerateMesh over a list when World.isUseMultiThread is set; GenerateMeshes is the only
	/// reader.
	/// </summary>
	private readonly IBatchProcessor<Chunk> m_BatchProcessor;

	/// <summary>
	/// World store for block, metadata and light lookups by world coordinates and for neighbour
	/// chunks; it is also the lock object around the queue of finished chunks.
	/// </summary>
	private readonly Map map;

	/// <summary>
	/// Light table indexed by a byte light level; its float entries scale the alpha of vertex
	/// colours.
	/// </summary>
	public float[] lightValue;

	/// <summary>
	/// When true, AddBlockFaceSimple writes setUV into all four UVs instead of atlas coordinates.
	/// Only the flowing-liquid and still-lava methods turn it on, and each turns it off before
	/// returning.
	/// </summary>
	private bool isSetUV;

	/// <summary>
	/// When true, AddBlockFaceSimple mirrors the atlas rectangle in u; AddDoor and AddBed set it
	/// per face and clear it again.
	/// </summary>
	private bool isReverseUV_U;

	/// <summary>
	/// Corners of a unit box centred on x and z, with y from 0 to 1: entries 0-3 form the bottom
	/// ring and 4-7 the top ring. Callers add (x + 0.5, y, z + 0.5), so the box fills the cell
	/// whose minimum corner is (x, y, z).
	/// </summary>
	private Vector3[] blockBottomPosList = new Vector3[]
	{
		new Vector3(-0.5f, 0f, -0.5f),
		new Vector3(0.5f, 0f, -0.5f),
		new Vector3(0.5f, 0f, 0.5f),
		new Vector3(-0.5f, 0f, 0.5f),
		new Vector3(-0.5f, 1f, -0.5f),
		new Vector3(-0.5f, 1f, 0.5f),
		new Vector3(0.5f, 1f, 0.5f),
		new Vector3(0.5f, 1f, -0.5f)
	};

	/// <summary>
	/// Same layout as blockBottomPosList, plus a second bottom ring (8-11) at y = -0.2. Every
	/// liquid method rewrites the y of entries 4-7 before use, so this array carries heights from
	/// one liquid block to the next and must be set before each draw.
	/// </summary>
	private Vector3[] waterFlowPosList = new Vector3[]
	{
		new Vector3(-0.5f, 0f, -0.5f),
		new Vector3(0.5f, 0f, -0.5f),
		new Vector3(0.5f, 0f, 0.5f),
		new Vector3(-0.5f, 0f, 0.5f),
		new Vector3(-0.5f, 1f, -0.5f),
		new Vector3(-0.5f, 1f, 0.5f),
		new Vector3(0.5f, 1f, 0.5f),
		new Vector3(0.5f, 1f, -0.5f),
		new Vector3(-0.5f, -0.2f, -0.5f),
		new Vector3(0.5f, -0.2f, -0.5f),
		new Vector3(0.5f, -0.2f, 0.5f),
		new Vector3(-0.5f, -0.2f, 0.5f)
	};

	/// <summary>
	/// Added to a top-vertex column to reach the four columns that meet at that vertical corner
	/// edge. Given Back and Left as the opposites of Forward and Right, entry i cancels entry i of
	/// aroundDirections2, so each vertex's set includes the liquid block itself.
	/// </summary>
	private Vector3i[] aroundDirections = new Vector3i[]
	{
		Vector3i.Zero,
		Vector3i.Back,
		new Vector3i(-1, 0, -1),
		Vector3i.Left
	};

	/// <summary>
	/// Offset from a liquid block to the column of each top vertex; entry i belongs to vertex 4 + i
	/// of waterFlowPosList.
	/// </summary>
	private Vector3i[] aroundDirections2 = new Vector3i[]
	{
		Vector3i.Zero,
		Vector3i.Forward,
		new Vector3i(1, 0, 1),
		Vector3i.Right
	};

	/// <summary>
	/// Top heights of a liquid vertex, read as waterHeigthList[5 - maxMeta]. Metadata 5 gives 0.8
	/// and metadata 1 gives 0.05; only metadata 1 to 5 land inside the five entries.
	/// </summary>
	private float[] waterHeigthList = new float[]
	{
		0.8f,
		0.5f,
		0.35f,
		0.2f,
		0.05f
	};

	/// <summary>
	/// Corners of the 0-to-1 cube, where bit 0 of the index is x, bit 1 is z and bit 2 is y.
	/// AddDoor copies them and pulls one side in to make a slab.
	/// </summary>
	private Vector3[] blockVerticlePos = new Vector3[]
	{
		new Vector3(0f, 0f, 0f),
		new Vector3(1f, 0f, 0f),
		new Vector3(0f, 0f, 1f),
		new Vector3(1f, 0f, 1f),
		new Vector3(0f, 1f, 0f),
		new Vector3(1f, 1f, 0f),
		new Vector3(0f, 1f, 1f),
		new Vector3(1f, 1f, 1f)
	};

	/// <summary>
	/// Scratch copy of blockVerticlePos shifted to the door's cell; it is rebuilt on each AddDoor
	/// call.
	/// </summary>
	private Vector3[] doorVerticlePos = new Vector3[8];

	/// <summary>
	/// Quad in the plane z = 0, spanning x -0.5..0.5 and y 0..1. Fire and wheat place it at an
	/// offset and draw it in both windings.
	/// </summary>
	private Vector3[] blockFacePosList_Z = new Vector3[]
	{
		new Vector3(-0.5f, 0f, 0f),
		new Vector3(-0.5f, 1f, 0f),
		new Vector3(0.5f, 1f, 0f),
		new Vector3(0.5f, 0f, 0f)
	};

	/// <summary>
	/// Same quad in the plane x = 0, spanning z -0.5..0.5.
	/// </summary>
	private Vector3[] blockFacePosList_X = new Vector3[]
	{
		new Vector3(0f, 0f, -0.5f),
		new Vector3(0f, 1f, -0.5f),
		new Vector3(0f, 1f, 0.5f),
		new Vector3(0f, 0f, 0.5f)
	};

	/// <summary>
	/// Flat quad in y = 0 spanning x and z -0.5..0.5. Its 3,2,1,0 order and its 0,1,2,3 order have
	/// opposite windings.
	/// </summary>
	private Vector3[] blockFacePosList_Y = new Vector3[]
	{
		new Vector3(-0.5f, 0f, -0.5f),
		new Vector3(-0.5f, 0f, 0.5f),
		new Vector3(0.5f, 0f, 0.5f),
		new Vector3(0.5f, 0f, -0.5f)
	};

	/// <summary>
	/// Cube centred on the origin, with every coordinate at ±0.5; fence, gate and bed callers add a
	/// centre at (x + 0.5, y + 0.5, z + 0.5) and scale it. Face orders used: 0,1,2,3 is z = -0.5,
	/// 7,6,5,4 is z = +0.5, 4,5,1,0 is x = -0.5, 3,2,6,7 is x = +0.5, 1,5,6,2 is y = +0.5 and
	/// 4,0,3,7 is y = -0.5.
	/// </summary>
	private Vector3[] blockPosList = new Vector3[]
	{
		new Vector3(-0.5f, -0.5f, -0.5f),
		new Vector3(-0.5f, 0.5f, -0.5f),
		new Vector3(0.5f, 0.5f, -0.5f),
		new Vector3(0.5f, -0.5f, -0.5f),
		new Vector3(-0.5f, -0.5f, 0.5f),
		new Vector3(-0.5f, 0.5f, 0.5f),
		new Vector3(0.5f, 0.5f, 0.5f),
		new Vector3(0.5f, -0.5f, 0.5f)
	};

	/// <summary>
	/// Switches AddBlockFace between occlusion darkening (with a possible diagonal flip) and plain
	/// per-vertex colours.
	/// </summary>
	private bool isAO = true;

	/// <summary>
	/// Filled before each AddBlockFace call. Entry j is true when the edge neighbour
	/// sideAOOffset[dir][j] renders as a normal block; that side darkens vertices j and j + 1 (mod
	/// 4).
	/// </summary>
	private bool[] isBlockFaceSideAOList = new bool[4];

	/// <summary>
	/// Entry k is true when the diagonal neighbour cornerAOOffset[dir][k] renders as a normal
	/// block. It affects vertex k only, together with sides k - 1 and k.
	/// </summary>
	private bool[] isBlockPointCornerAOList = new bool[4];

	/// <summary>
	/// When set, AddBlockFace takes vertex alpha from blockPointLightList instead of the face
	/// light, so faceLightFactor and blockLight drop out of the colour.
	/// </summary>
	private bool isSmoothLight = true;

	/// <summary>
	/// Averaged light per quad vertex for the next AddBlockFace, filled by the chunk loop or by
	/// CalculateAOList.
	/// </summary>
	private float[] blockPointLightList = new float[4];

	/// <summary>
	/// blockOffset[dir][v] steps from a cell to a cell next to vertex v of the face in direction
	/// dir. Adding each of the four blockOffsetAroundPoint[dir] entries then gives the four cells
	/// around that vertex whose light is averaged. For Forward vertex 2, Right + Up plus Zero,
	/// Down, Left + Down and Left samples Right + Up, Right, the cell itself and Up.
	/// </summary>
	private Vector3i[][] blockOffset = new Vector3i[][]
	{
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Up,
			Vector3i.Right + Vector3i.Up,
			Vector3i.Right
		},
		new Vector3i[]
		{
			Vector3i.Right,
			Vector3i.Right + Vector3i.Up,
			Vector3i.Up,
			Vector3i.Zero
		},
		new Vector3i[]
		{
			Vector3i.Forward,
			Vector3i.Up + Vector3i.Forward,
			Vector3i.Up,
			Vector3i.Zero
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Up,
			Vector3i.Up + Vector3i.Forward,
			Vector3i.Forward
		},
		new Vector3i[]
		{
			Vector3i.Right,
			Vector3i.Forward + Vector3i.Right,
			Vector3i.Forward,
			Vector3i.Zero
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Forward,
			Vector3i.Right + Vector3i.Forward,
			Vector3i.Right
		}
	};

	/// <summary>
	/// Second half of the light-sample lookup described at blockOffset; rows come in equal pairs
	/// for the two faces of each axis.
	/// </summary>
	private Vector3i[][] blockOffsetAroundPoint = new Vector3i[][]
	{
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Down,
			Vector3i.Left + Vector3i.Down,
			Vector3i.Left
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Down,
			Vector3i.Left + Vector3i.Down,
			Vector3i.Left
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Back,
			Vector3i.Down + Vector3i.Back,
			Vector3i.Down
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Back,
			Vector3i.Down + Vector3i.Back,
			Vector3i.Down
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Back,
			Vector3i.Left + Vector3i.Back,
			Vector3i.Left
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Back,
			Vector3i.Left + Vector3i.Back,
			Vector3i.Left
		}
	};

	/// <summary>
	/// Neighbour metadata that selects the Front texture, indexed by direction. Looking at a
	/// neighbour in direction Right (2), metadata 4 gives Front, and by backFaceMetaData metadata 3
	/// gives Back. Entries 4 and 5 are not read, because Top and Bottom are handled before this
	/// lookup.
	/// </summary>
	private int[] frontFaceMetaData = new int[]
	{
		2,
		1,
		4,
		3,
		-1,
		-1
	};

	/// <summary>
	/// Neighbour metadata that selects the Back texture, indexed like frontFaceMetaData; each pair
	/// of opposite directions swaps the front values.
	/// </summary>
	private int[] backFaceMetaData = new int[]
	{
		1,
		2,
		3,
		4,
		-1,
		-1
	};

	/// <summary>
	/// The four edge neighbours tested for occlusion, by direction. They are added to the world
	/// position of the open cell that sees the face, so they lie in that cell's layer, in front of
	/// the face.
	/// </summary>
	private Vector3i[][] sideAOOffset = new Vector3i[][]
	{
		new Vector3i[]
		{
			Vector3i.Left,
			Vector3i.Up,
			Vector3i.Right,
			Vector3i.Down
		},
		new Vector3i[]
		{
			Vector3i.Right,
			Vector3i.Up,
			Vector3i.Left,
			Vector3i.Down
		},
		new Vector3i[]
		{
			Vector3i.Forward,
			Vector3i.Up,
			Vector3i.Back,
			Vector3i.Down
		},
		new Vector3i[]
		{
			Vector3i.Back,
			Vector3i.Up,
			Vector3i.Forward,
			Vector3i.Down
		},
		new Vector3i[]
		{
			Vector3i.Right,
			Vector3i.Forward,
			Vector3i.Left,
			Vector3i.Back
		},
		new Vector3i[]
		{
			Vector3i.Left,
			Vector3i.Forward,
			Vector3i.Right,
			Vector3i.Back
		}
	};

	/// <summary>
	/// Diagonal neighbours by direction. Entry k combines sides k - 1 and k of sideAOOffset; for
	/// Forward, entry 0 is Left + Down, between side 3 (Down) and side 0 (Left).
	/// </summary>
	private Vector3i[][] cornerAOOffset = new Vector3i[][]
	{
		new Vector3i[]
		{
			Vector3i.Left + Vector3i.Down,
			Vector3i.Left + Vector3i.Up,
			Vector3i.Right + Vector3i.Up,
			Vector3i.Right + Vector3i.Down
		},
		new Vector3i[]
		{
			Vector3i.Right + Vector3i.Down,
			Vector3i.Right + Vector3i.Up,
			Vector3i.Left + Vector3i.Up,
			Vector3i.Left + Vector3i.Down
		},
		new Vector3i[]
		{
			Vector3i.Down + Vector3i.Forward,
			Vector3i.Up + Vector3i.Forward,
			Vector3i.Up + Vector3i.Back,
			Vector3i.Down + Vector3i.Back
		},
		new Vector3i[]
		{
			Vector3i.Down + Vector3i.Back,
			Vector3i.Up + Vector3i.Back,
			Vector3i.Up + Vector3i.Forward,
			Vector3i.Down + Vector3i.Forward
		},
		new Vector3i[]
		{
			Vector3i.Right + Vector3i.Back,
			Vector3i.Right + Vector3i.Forward,
			Vector3i.Left + Vector3i.Forward,
			Vector3i.Left + Vector3i.Back
		},
		new Vector3i[]
		{
			Vector3i.Left + Vector3i.Back,
			Vector3i.Left + Vector3i.Forward,
			Vector3i.Right + Vector3i.Forward,
			Vector3i.Right + Vector3i.Back
		}
	};

	/// <summary>
	/// Integer offsets from a cell's minimum corner to the four vertices of the face it shares with
	/// the neighbour in each direction, in the vertex order the AO and light arrays use. For
	/// Forward these are Forward, Up + Forward, Right + Up + Forward and Right + Forward.
	/// </summary>
	private Vector3i[][] pointOffset = new Vector3i[][]
	{
		new Vector3i[]
		{
			Vector3i.Forward,
			Vector3i.Up + Vector3i.Forward,
			Vector3i.Right + Vector3i.Up + Vector3i.Forward,
			Vector3i.Right + Vector3i.Forward
		},
		new Vector3i[]
		{
			Vector3i.Right,
			Vector3i.Right + Vector3i.Up,
			Vector3i.Up,
			Vector3i.Zero
		},
		new Vector3i[]
		{
			Vector3i.Right + Vector3i.Forward,
			Vector3i.Right + Vector3i.Up + Vector3i.Forward,
			Vector3i.Right + Vector3i.Up,
			Vector3i.Right
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Up,
			Vector3i.Up + Vector3i.Forward,
			Vector3i.Forward
		},
		new Vector3i[]
		{
			Vector3i.Right + Vector3i.Up,
			Vector3i.Right + Vector3i.Up + Vector3i.Forward,
			Vector3i.Up + Vector3i.Forward,
			Vector3i.Up
		},
		new Vector3i[]
		{
			Vector3i.Zero,
			Vector3i.Forward,
			Vector3i.Right + Vector3i.Forward,
			Vector3i.Right
		}
	};

	/// <summary>
	/// Brightness factor per direction, passed as faceLightFactor so faces get different shading by
	/// direction. It reaches the colour only when isSmoothLight is off.
	/// </summary>
	private float[] faceColorRatio = new float[]
	{
		0.9f,
		0.5f,
		0.9f,
		0.8f,
		0.99f,
		1f
	};

	/// <summary>
	/// RGB tint for the next face. AddBlockFace and AddBlockFaceSimple copy it and overwrite the
	/// alpha with light, so light travels in the vertex colour alpha. Code that tints a face resets
	/// the tint to white afterwards.
	/// </summary>
	private Color blockColorMultiplier = Color.white;

	/// <summary>
	/// Per-vertex occlusion scratch in AddBlockFace: first the summed steps, then 1 minus that sum
	/// as a multiplier.
	/// </summary>
	private float[] pointAOList = new float[4];

	/// <summary>
	/// Value written into all four UVs while isSetUV is true. The flow methods store the flow
	/// direction's x and z in it.
	/// </summary>
	private Vector2 setUV = Vector2.zero;

	public MeshGenerator(IBatchProcessor<Chunk> batchProcessor, Map worldData)
	{
		m_BatchProcessor = batchProcessor;
		map = worldData;
		lightValue = World.lightValue;
	}

	/// <summary>
	/// Public entry for one chunk; nothing happens when the chunk's needGenMesh flag is already
	/// clear.
	/// </summary>
	public void GenerateMesh(Chunk chunk)
	{
		GenerateChunkMeshData(chunk);
	}

	/// <summary>
	/// Rebuilds one chunk. It resets the chunk's data and gathers the eight surrounding chunks,
	/// leaving missing ones null. It then scans each column from y = 1 up to one above the tallest
	/// precipitation height of the chunk and its four edge neighbours. Every non-normal cell emits
	/// its own shape and the solid faces around it. Last, it clears needGenMesh and queues the
	/// chunk on map.chunksNeedToMesh.
	/// </summary>
	private void GenerateChunkMeshData(Chunk chunk)
	{
		// A chunk whose flag is clear is neither rebuilt nor queued again.
		if (!chunk.needGenMesh)
		{
			return;
		}
		// Must run before any face is appended, since every Add method appends to the chunk's
		// current lists.
		chunk.ResetGenMeshData();
		Chunk chunkLeft = null;
		Chunk chunkRight = null;
		Chunk chunkForward = null;
		Chunk chunkBack = null;
		Chunk chunkLeftBack = null;
		Chunk chunkLeftForward = null;
		Chunk chunkRightBack = null;
		Chunk chunkRightForward = null;
		// Edge neighbours serve faces on the chunk border. The four diagonal ones serve only light
		// samples near corners, where both x and z leave the chunk.
		if (map.IsChunkExist(chunk.chunkX - 1, chunk.chunkZ))
		{
			chunkLeft = map.GetChunk(chunk.chunkX - 1, chunk.chunkZ);
		}
		if (map.IsChunkExist(chunk.chunkX + 1, chunk.chunkZ))
		{
			chunkRight = map.GetChunk(chunk.chunkX + 1, chunk.chunkZ);
		}
		if (map.IsChunkExist(chunk.chunkX, chunk.chunkZ - 1))
		{
			chunkBack = map.GetChunk(chunk.chunkX, chunk.chunkZ - 1);
		}
		if (map.IsChunkExist(chunk.chunkX, chunk.chunkZ + 1))
		{
			chunkForward = map.GetChunk(chunk.chunkX, chunk.chunkZ + 1);
		}
		if (map.IsChunkExist(chunk.chunkX - 1, chunk.chunkZ - 1))
		{
			chunkLeftBack = map.GetChunk(chunk.chunkX - 1, chunk.chunkZ - 1);
		}
		if (map.IsChunkExist(chunk.chunkX - 1, chunk.chunkZ + 1))
		{
			chunkLeftForward = map.GetChunk(chunk.chunkX - 1, chunk.chunkZ + 1);
		}
		if (map.IsChunkExist(chunk.chunkX + 1, chunk.chunkZ - 1))
		{
			chunkRightBack = map.GetChunk(chunk.chunkX + 1, chunk.chunkZ - 1);
		}
		if (map.IsChunkExist(chunk.chunkX + 1, chunk.chunkZ + 1))
		{
			chunkRightForward = map.GetChunk(chunk.chunkX + 1, chunk.chunkZ + 1);
		}
		// Takes the highest column among the chunk and its edge neighbours, so an open cell beside
		// a taller neighbour's solid blocks is still visited. With an own height of 60 and a left
		// height of 70, k runs from 1 to 71.
		int topHeight = chunk.maxPrecipitationHeight;
		if (chunkLeft != null && chunkLeft.maxPrecipitationHeight > topHeight)
		{
			topHeight = chunkLeft.maxPrecipitationHeight;
		}
		if (chunkRight != null && chunkRight.maxPrecipitationHeight > topHeight)
		{
			topHeight = chunkRight.maxPrecipitationHeight;
		}
		if (chunkForward != null && chunkForward.maxPrecipitationHeight > topHeight)
		{
			topHeight = chunkForward.maxPrecipitationHeight;
		}
		if (chunkBack != null && chunkBack.maxPrecipitationHeight > topHeight)
		{
			topHeight = chunkBack.maxPrecipitationHeight;
		}
		// worldX and worldZ give the cell's world column. Chunk-local (i, k, j) places the
		// vertices, while world coordinates drive the occlusion lookups.
		for (int i = 0; i < map.chunkBlockCountX; i++)
		{
			int worldX = chunk.chunkX * map.chunkBlockCountX + i;
			for (int j = 0; j < map.chunkBlockCountZ; j++)
			{
				int worldZ = j + chunk.chunkZ * map.chunkBlockCountZ;
				// Starts at 1, so layer 0 is never a viewing cell; faces seen only from layer 0
				// are not emitted.
				for (int k = 1; k < topHeight + 2; k++)
				{
					int worldY = k;
					// Packed index with z in the low 4 bits, y in bits 4-10 and x from bit 11. For
					// i = 2, k = 5, j = 3 it gives 4096 + 80 + 3 = 4179. The layout fixes 16 cells
					// in z and 128 in y.
					int blockIndex = i << 11 | k << 4 | j;
					// The byte id indexes Block.blocks and is also cast to BlockType.
					byte blockId = chunk.blockIds[blockIndex];
					BlockType blockType = (BlockType)blockId;
					Block block = Block.blocks[blockId];
					// Only cells that do not render as a normal block are visited. Solid blocks
					// get their faces from the open cells around them, so a face between two solid
					// blocks is never built.
					if (!block.blockProperty.renderAsNormalBlock)
					{
						blockColorMultiplier = Color.white;
						// The light of this open cell is used for its own shape and for every
						// neighbour face that looks into it.
						byte blockLight = chunk.GetLightValue(i, k, j);
						if (blockType != BlockType.Air)
						{
							// The block decides its own shape and calls back into the public Add
							// methods here with both world and chunk-local coordinates.
							block.GenBlockMesh(this, map, worldX, worldY, worldZ, chunk, i, k, j, blockLight);
						}
						// Reset so that a tint left by the custom shape does not carry over to the
						// neighbour faces.
						blockColorMultiplier = Color.white;
						BlockType neighborType = BlockType.Air;
						Block neighborBlock = null;
						BlockFace blockFace = BlockFace.Side;
						// One pass per direction; l is both the Vector3i.Directions index and the
						// AdjacentFaceDirection value.
						for (int l = 0; l < 6; l++)
						{
							// A snow cell skips direction 5 (Bottom), so the face of the block
							// below it is not emitted from this cell.
							if (blockType != BlockType.Snow || l != 5)
							{
								int neighborX = i + Vector3i.Directions[l].x;
								int neighborY = k + Vector3i.Directions[l].y;
								int neighborZ = j + Vector3i.Directions[l].z;
								// Cleared on each pass, so a block found for an earlier direction
								// cannot yield a face here.
								neighborBlock = null;
								int biomeId = 0;
								// A neighbour outside 0..maxHeight-1 gives no face. One direction
								// step moves along only one axis, so a single else-if chain covers
								// every case. When the chunk on that side is missing,
								// neighborBlock stays null and no face is drawn.
								if (neighborY >= 0 && neighborY < map.maxHeight)
								{
									// The bounds here and below are the literal 16, not
									// map.chunkBlockCountX/Z. An x of -1 reads column 15 of the
									// left chunk, and an x of 16 reads column 0 of the right
									// chunk.
									if (neighborX >= 0 && neighborX < 16 && neighborZ >= 0 && neighborZ < 16)
									{
										neighborBlock = chunk.GetBlock(neighborX, neighborY, neighborZ);
										biomeId = chunk.GetBiomeAt(neighborX, neighborZ);
									}
									else if (neighborX < 0 && chunkLeft != null)
									{
										neighborBlock = chunkLeft.GetBlock(15, neighborY, neighborZ);
										biomeId = chunkLeft.GetBiomeAt(15, neighborZ);
									}
									else if (neighborX >= 16 && chunkRight != null)
									{
										neighborBlock = chunkRight.GetBlock(0, neighborY, neighborZ);
										biomeId = chunkRight.GetBiomeAt(0, neighborZ);
									}
									else if (neighborZ < 0 && chunkBack != null)
									{
										neighborBlock = chunkBack.GetBlock(neighborX, neighborY, 15);
										biomeId = chunkBack.GetBiomeAt(neighborX, 15);
									}
									else if (neighborZ >= 16 && chunkForward != null)
									{
										neighborBlock = chunkForward.GetBlock(neighborX, neighborY, 0);
										biomeId = chunkForward.GetBiomeAt(neighborX, 0);
									}
									// Only a neighbour that renders as a normal block produces a
									// face here.
									if (neighborBlock != null && neighborBlock.blockProperty.renderAsNormalBlock)
									{
										neighborType = neighborBlock.type;
										// Tints from the neighbour's biome for blocks flagged
										// hasColor. Direction 5 is always tinted, since it shows
										// the top of the block below whatever its type.
										if (neighborBlock.blockProperty.hasColor || l == 5)
										{
											blockColorMultiplier = neighborBlock.ColorMultiplier(Biome.biomeList[biomeId], neighborType);
										}
										// For each vertex m: side and corner occlusion from world
										// lookups around this open cell, then, when smooth light
										// is on, the average light of the open cells around that
										// vertex.
										for (int m = 0; m < 4; m++)
										{
											// Occlusion goes through the map in world coordinates,
											// so it crosses chunk borders without the branches the
											// light samples need.
											isBlockFaceSideAOList[m] = IsBlockAO(worldX + sideAOOffset[l][m].x, worldY + sideAOOffset[l][m].y, worldZ + sideAOOffset[l][m].z);
											isBlockPointCornerAOList[m] = IsBlockAO(worldX + cornerAOOffset[l][m].x, worldY + cornerAOOffset[l][m].y, worldZ + cornerAOOffset[l][m].z);
											if (isSmoothLight)
											{
												// Counts only samples that do not render as normal
												// blocks, so solid cells do not drag the average
												// toward their stored light.
												int lightCount = 0;
												float lightSum = 0f;
												for (int n = 0; n < 4; n++)
												{
													// The sample is this cell plus blockOffset for
													// vertex m plus the n-th around-point offset, all
													// chunk-local, so x and z can range from -1 to 16.
													int sampleX = i + blockOffset[l][m].x + blockOffsetAroundPoint[l][n].x;
													int sampleY = k + blockOffset[l][m].y + blockOffsetAroundPoint[l][n].y;
													int sampleZ = j + blockOffset[l][m].z + blockOffsetAroundPoint[l][n].z;
													// Samples with y outside 0..127 are skipped. The
													// nested branches choose one of nine chunks by
													// whether sampleX and sampleZ are below 0, within
													// 0..15, or 16 and up, then convert to that chunk's
													// local coordinates. For example, sampleX = -1 and
													// sampleZ = 16 read chunkLeftForward at (15, y, 0).
													// A missing chunk drops that sample from the
													// average.
													if (sampleY >= 0 && sampleY <= 127)
													{
														if (sampleX < 0)
														{
															if (sampleZ < 0)
															{
																if (chunkLeftBack != null && !chunkLeftBack.GetBlock(16 + sampleX, sampleY, 16 + sampleZ).blockProperty.renderAsNormalBlock)
																{
																	lightCount++;
																	lightSum += lightValue[chunkLeftBack.GetLightValue(16 + sampleX, sampleY, 16 + sampleZ)];
																}
															}
															else if (sampleZ < 16)
															{
																if (chunkLeft != null && !chunkLeft.GetBlock(16 + sampleX, sampleY, sampleZ).blockProperty.renderAsNormalBlock)
																{
																	lightCount++;
																	lightSum += lightValue[chunkLeft.GetLightValue(16 + sampleX, sampleY, sampleZ)];
																}
															}
															else if (chunkLeftForward != null && !chunkLeftForward.GetBlock(16 + sampleX, sampleY, sampleZ - 16).blockProperty.renderAsNormalBlock)
															{
																lightCount++;
																lightSum += lightValue[chunkLeftForward.GetLightValue(16 + sampleX, sampleY, sampleZ - 16)];
															}
														}
														else if (sampleX < 16)
														{
															if (sampleZ < 0)
															{
																if (chunkBack != null && !chunkBack.GetBlock(sampleX, sampleY, 16 + sampleZ).blockProperty.renderAsNormalBlock)
																{
																	lightCount++;
																	lightSum += lightValue[chunkBack.GetLightValue(sampleX, sampleY, 16 + sampleZ)];
																}
															}
															else if (sampleZ < 16)
															{
																if (!chunk.GetBlock(sampleX, sampleY, sampleZ).blockProperty.renderAsNormalBlock)
																{
																	lightCount++;
																	lightSum += lightValue[chunk.GetLightValue(sampleX, sampleY, sampleZ)];
																}
															}
															else if (chunkForward != null && !chunkForward.GetBlock(sampleX, sampleY, sampleZ - 16).blockProperty.renderAsNormalBlock)
															{
																lightCount++;
																lightSum += lightValue[chunkForward.GetLightValue(sampleX, sampleY, sampleZ - 16)];
															}
														}
														else if (sampleZ < 0)
														{
															if (chunkRightBack != null && !chunkRightBack.GetBlock(sampleX - 16, sampleY, 16 + sampleZ).blockProperty.renderAsNormalBlock)
															{
																lightCount++;
																lightSum += lightValue[chunkRightBack.GetLightValue(sampleX - 16, sampleY, 16 + sampleZ)];
															}
														}
														else if (sampleZ < 16)
														{
															if (chunkRight != null && !chunkRight.GetBlock(sampleX - 16, sampleY, sampleZ).blockProperty.renderAsNormalBlock)
															{
																lightCount++;
																lightSum += lightValue[chunkRight.GetLightValue(sampleX - 16, sampleY, sampleZ)];
															}
														}
														else if (chunkRightForward != null && !chunkRightForward.GetBlock(sampleX - 16, sampleY, sampleZ - 16).blockProperty.renderAsNormalBlock)
														{
															lightCount++;
															lightSum += lightValue[chunkRightForward.GetLightValue(sampleX - 16, sampleY, sampleZ - 16)];
														}
													}
												}
												// Mean of the counted samples in lightValue units.
												blockPointLightList[m] = lightSum / lightCount;
											}
										}
										// Texture slot of the neighbour's face as seen from this
										// cell.
										blockFace = GetAdjacentBlockFace((AdjacentFaceDirection)l, neighborType, worldX, worldY, worldZ);
										// The vertices are this cell's corner (i, k, j) plus
										// pointOffset, so they lie on the shared face; stepAdd
										// 0.12 sets how much each occluder darkens a vertex.
										AddBlockFace(i + pointOffset[l][0].x, k + pointOffset[l][0].y, j + pointOffset[l][0].z, i + pointOffset[l][1].x, k + pointOffset[l][1].y, j + pointOffset[l][1].z, i + pointOffset[l][2].x, k + pointOffset[l][2].y, j + pointOffset[l][2].z, i + pointOffset[l][3].x, k + pointOffset[l][3].y, j + pointOffset[l][3].z, faceColorRatio[l], chunk, neighborType, blockFace, blockLight, 0.12f);
										// Reset so the next direction starts untinted.
										blockColorMultiplier = Color.white;
									}
								}
							}
						}
					}
				}
			}
		}
		chunk.needGenMesh = false;
		// Done only after all faces are built. The enqueue is wrapped in lock(map), which
		// serialises it with any other code that locks the map.
		lock (map)
		{
			map.chunksNeedToMesh.Enqueue(chunk);
		}
	}

	/// <summary>
	/// Draws a full-width box with its top at 0.8: all six faces, texture slot 0, flat light, and
	/// no culling against neighbours. It resets entries 4-7 of waterFlowPosList because an earlier
	/// flowing block may have left other heights there.
	/// </summary>
	public void AddWaterStill(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		for (int i = 4; i < 8; i++)
		{
			waterFlowPosList[i].y = 0.8f;
		}
		AddBlockFaceSimple(waterFlowPosList[0] + pos, waterFlowPosList[1] + pos, waterFlowPosList[2] + pos, waterFlowPosList[3] + pos, 1f, chunk, BlockType.WaterStill, 0, blockLight);
		AddBlockFaceSimple(waterFlowPosList[4] + pos, waterFlowPosList[5] + pos, waterFlowPosList[6] + pos, waterFlowPosList[7] + pos, 1f, chunk, BlockType.WaterStill, 0, blockLight);
		AddBlockFaceSimple(waterFlowPosList[2] + pos, waterFlowPosList[6] + pos, waterFlowPosList[5] + pos, waterFlowPosList[3] + pos, 1f, chunk, BlockType.WaterStill, 0, blockLight);
		AddBlockFaceSimple(waterFlowPosList[0] + pos, waterFlowPosList[4] + pos, waterFlowPosList[7] + pos, waterFlowPosList[1] + pos, 1f, chunk, BlockType.WaterStill, 0, blockLight);
		AddBlockFaceSimple(waterFlowPosList[3] + pos, waterFlowPosList[5] + pos, waterFlowPosList[4] + pos, waterFlowPosList[0] + pos, 1f, chunk, BlockType.WaterStill, 0, blockLight);
		AddBlockFaceSimple(waterFlowPosList[1] + pos, waterFlowPosList[7] + pos, waterFlowPosList[6] + pos, waterFlowPosList[2] + pos, 1f, chunk, BlockType.WaterStill, 0, blockLight);
	}

	/// <summary>
	/// Returns the largest metadata among flowing or still water in the four columns that meet at
	/// this corner edge, or 0 when none of them is such water. Metadata 3, 5, an absent block and a
	/// non-water block give 5.
	/// </summary>
	private int GetAroundMaxWaterHeight(Vector3i vertexPos)
	{
		int maxMeta = 0;
		for (int i = 0; i < 4; i++)
		{
			Vector3i checkPos = vertexPos + aroundDirections[i];
			if (map.IsBlockExist(checkPos.x, checkPos.y, checkPos.z))
			{
				BlockType blockType = map.GetBlockType(checkPos.x, checkPos.y, checkPos.z);
				if (blockType == BlockType.WaterFlow || blockType == BlockType.WaterStill)
				{
					int blockMetaData = map.GetBlockMetaData(checkPos.x, checkPos.y, checkPos.z);
					if (blockMetaData > maxMeta)
					{
						maxMeta = blockMetaData;
					}
				}
			}
		}
		return maxMeta;
	}

	/// <summary>
	/// Sets the top y of vertices 4-7 from the highest water around each corner. Two adjacent
	/// blocks read the same four columns for a shared corner, so their tops meet at one height.
	/// When the block itself is flowing or still water with metadata 1 to 5, the table index stays
	/// in range. A lone block with metadata 2 gets index 3, a height of 0.35, at every corner.
	/// </summary>
	private void FixWaterFlowVertexY(int blockX, int blockY, int blockZ)
	{
		for (int i = 0; i < 4; i++)
		{
			Vector3i vertexPos = new Vector3i(blockX, blockY, blockZ) + aroundDirections2[i];
			waterFlowPosList[4 + i].y = waterHeigthList[5 - GetAroundMaxWaterHeight(vertexPos)];
		}
	}

	/// <summary>
	/// Draws flowing water: corner heights come from FixWaterFlowVertexY, and faces are culled only
	/// against WaterFlow blocks, so still water beside it does not hide a face. Top and bottom UVs
	/// carry the flow direction, and the sides get (0, 0). isSetUV stays on for all six faces and
	/// is cleared at the end, because AddBlockFaceSimple reads it for every later face.
	/// </summary>
	public void AddWaterFlow(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		FixWaterFlowVertexY(blockX, blockY, blockZ);
		int bottomOffset = 0;
		// When any of the three water types lies below, the bottom ring switches to entries 8-11
		// at y = -0.2, so the sides reach 0.2 into the block below.
		if (map.IsBlockExist(blockX, blockY - 1, blockZ) && (map.GetBlockType(blockX, blockY - 1, blockZ) == BlockType.WaterStill || map.GetBlockType(blockX, blockY - 1, blockZ) == BlockType.Water || map.GetBlockType(blockX, blockY - 1, blockZ) == BlockType.WaterFlow))
		{
			bottomOffset = 8;
		}
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		// With scale 1 on every axis, the Vector3.Scale calls below leave positions unchanged.
		Vector3 scale = new Vector3(1f, 1f, 1f);
		isSetUV = true;
		// The x and z of the flow direction go into every UV of the top and bottom faces.
		Vector3 flowDirection = Block.waterFlow.GetFlowDirection(map, blockX, blockY, blockZ);
		setUV = new Vector2(flowDirection.x, flowDirection.z);
		// The bottom face is drawn only when the block below is not WaterFlow; the top face is
		// treated the same way with the block above.
		if (!map.IsBlockExist(blockX, blockY - 1, blockZ) || map.GetBlockType(blockX, blockY - 1, blockZ) != BlockType.WaterFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[0 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[1 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[2 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[3 + bottomOffset], scale) + pos, 1f, chunk, BlockType.WaterFlow, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX, blockY + 1, blockZ) || map.GetBlockType(blockX, blockY + 1, blockZ) != BlockType.WaterFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[4], scale) + pos, Vector3.Scale(waterFlowPosList[5], scale) + pos, Vector3.Scale(waterFlowPosList[6], scale) + pos, Vector3.Scale(waterFlowPosList[7], scale) + pos, 1f, chunk, BlockType.WaterFlow, 0, blockLight);
		}
		// Sides get (0, 0) UVs while isSetUV is still true.
		setUV = Vector2.zero;
		if (!map.IsBlockExist(blockX, blockY, blockZ + 1) || map.GetBlockType(blockX, blockY, blockZ + 1) != BlockType.WaterFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[2 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[6], scale) + pos, Vector3.Scale(waterFlowPosList[5], scale) + pos, Vector3.Scale(waterFlowPosList[3 + bottomOffset], scale) + pos, 1f, chunk, BlockType.WaterFlow, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX, blockY, blockZ - 1) || map.GetBlockType(blockX, blockY, blockZ - 1) != BlockType.WaterFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[0 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[4], scale) + pos, Vector3.Scale(waterFlowPosList[7], scale) + pos, Vector3.Scale(waterFlowPosList[1 + bottomOffset], scale) + pos, 1f, chunk, BlockType.WaterFlow, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX - 1, blockY, blockZ) || map.GetBlockType(blockX - 1, blockY, blockZ) != BlockType.WaterFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[3 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[5], scale) + pos, Vector3.Scale(waterFlowPosList[4], scale) + pos, Vector3.Scale(waterFlowPosList[0 + bottomOffset], scale) + pos, 1f, chunk, BlockType.WaterFlow, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX + 1, blockY, blockZ) || map.GetBlockType(blockX + 1, blockY, blockZ) != BlockType.WaterFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[1 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[7], scale) + pos, Vector3.Scale(waterFlowPosList[6], scale) + pos, Vector3.Scale(waterFlowPosList[2 + bottomOffset], scale) + pos, 1f, chunk, BlockType.WaterFlow, 0, blockLight);
		}
		isSetUV = false;
	}

	/// <summary>
	/// Like AddWaterStill, but with isSetUV on. Top and bottom get (0, 1), the z faces get
	/// Vector2.up (also (0, 1)) and the x faces get Vector2.right, all with flat light and no
	/// culling.
	/// </summary>
	public void AddLavaStill(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		for (int i = 4; i < 8; i++)
		{
			waterFlowPosList[i].y = 0.8f;
		}
		isSetUV = true;
		setUV = new Vector2(0f, 1f);
		AddBlockFaceSimple(waterFlowPosList[0] + pos, waterFlowPosList[1] + pos, waterFlowPosList[2] + pos, waterFlowPosList[3] + pos, 1f, chunk, BlockType.LavaStill, 0, blockLight);
		AddBlockFaceSimple(waterFlowPosList[4] + pos, waterFlowPosList[5] + pos, waterFlowPosList[6] + pos, waterFlowPosList[7] + pos, 1f, chunk, BlockType.LavaStill, 0, blockLight);
		setUV = Vector2.up;
		AddBlockFaceSimple(waterFlowPosList[2] + pos, waterFlowPosList[6] + pos, waterFlowPosList[5] + pos, waterFlowPosList[3] + pos, 1f, chunk, BlockType.LavaStill, 0, blockLight);
		AddBlockFaceSimple(waterFlowPosList[0] + pos, waterFlowPosList[4] + pos, waterFlowPosList[7] + pos, waterFlowPosList[1] + pos, 1f, chunk, BlockType.LavaStill, 0, blockLight);
		setUV = Vector2.right;
		AddBlockFaceSimple(waterFlowPosList[3] + pos, waterFlowPosList[5] + pos, waterFlowPosList[4] + pos, waterFlowPosList[0] + pos, 1f, chunk, BlockType.LavaStill, 0, blockLight);
		AddBlockFaceSimple(waterFlowPosList[1] + pos, waterFlowPosList[7] + pos, waterFlowPosList[6] + pos, waterFlowPosList[2] + pos, 1f, chunk, BlockType.LavaStill, 0, blockLight);
		isSetUV = false;
	}

	/// <summary>
	/// Same search as GetAroundMaxWaterHeight, for the two lava types.
	/// </summary>
	private int GetAroundMaxLavaHeight(Vector3i vertexPos)
	{
		int maxMeta = 0;
		for (int i = 0; i < 4; i++)
		{
			Vector3i checkPos = vertexPos + aroundDirections[i];
			if (map.IsBlockExist(checkPos.x, checkPos.y, checkPos.z))
			{
				BlockType blockType = map.GetBlockType(checkPos.x, checkPos.y, checkPos.z);
				if (blockType == BlockType.LavaFlow || blockType == BlockType.LavaStill)
				{
					int blockMetaData = map.GetBlockMetaData(checkPos.x, checkPos.y, checkPos.z);
					if (blockMetaData > maxMeta)
					{
						maxMeta = blockMetaData;
					}
				}
			}
		}
		return maxMeta;
	}

	/// <summary>
	/// Lava version of FixWaterFlowVertexY, using the same height table and sharing
	/// waterFlowPosList with the water methods.
	/// </summary>
	private void FixLavaFlowVertexY(int blockX, int blockY, int blockZ)
	{
		for (int i = 0; i < 4; i++)
		{
			Vector3i vertexPos = new Vector3i(blockX, blockY, blockZ) + aroundDirections2[i];
			waterFlowPosList[4 + i].y = waterHeigthList[5 - GetAroundMaxLavaHeight(vertexPos)];
		}
	}

	/// <summary>
	/// Lava version of AddWaterFlow: the bottom ring drops when lava lies below, and faces cull
	/// only against LavaFlow. Top and bottom UVs carry the flow direction, z sides get Vector2.up
	/// and x sides get Vector2.right.
	/// </summary>
	public void AddLavaFlow(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		FixLavaFlowVertexY(blockX, blockY, blockZ);
		int bottomOffset = 0;
		// Unlike the water check, only the two lava types lower the bottom ring.
		if (map.IsBlockExist(blockX, blockY - 1, blockZ) && (map.GetBlockType(blockX, blockY - 1, blockZ) == BlockType.LavaStill || map.GetBlockType(blockX, blockY - 1, blockZ) == BlockType.LavaFlow))
		{
			bottomOffset = 8;
		}
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		Vector3 scale = new Vector3(1f, 1f, 1f);
		isSetUV = true;
		Vector3 flowDirection = Block.lavaFlow.GetFlowDirection(map, blockX, blockY, blockZ);
		setUV = new Vector2(flowDirection.x, flowDirection.z);
		if (!map.IsBlockExist(blockX, blockY - 1, blockZ) || map.GetBlockType(blockX, blockY - 1, blockZ) != BlockType.LavaFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[0 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[1 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[2 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[3 + bottomOffset], scale) + pos, 1f, chunk, BlockType.LavaFlow, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX, blockY + 1, blockZ) || map.GetBlockType(blockX, blockY + 1, blockZ) != BlockType.LavaFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[4], scale) + pos, Vector3.Scale(waterFlowPosList[5], scale) + pos, Vector3.Scale(waterFlowPosList[6], scale) + pos, Vector3.Scale(waterFlowPosList[7], scale) + pos, 1f, chunk, BlockType.LavaFlow, 0, blockLight);
		}
		setUV = Vector2.up;
		if (!map.IsBlockExist(blockX, blockY, blockZ + 1) || map.GetBlockType(blockX, blockY, blockZ + 1) != BlockType.LavaFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[2 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[6], scale) + pos, Vector3.Scale(waterFlowPosList[5], scale) + pos, Vector3.Scale(waterFlowPosList[3 + bottomOffset], scale) + pos, 1f, chunk, BlockType.LavaFlow, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX, blockY, blockZ - 1) || map.GetBlockType(blockX, blockY, blockZ - 1) != BlockType.LavaFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[0 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[4], scale) + pos, Vector3.Scale(waterFlowPosList[7], scale) + pos, Vector3.Scale(waterFlowPosList[1 + bottomOffset], scale) + pos, 1f, chunk, BlockType.LavaFlow, 0, blockLight);
		}
		setUV = Vector2.right;
		if (!map.IsBlockExist(blockX - 1, blockY, blockZ) || map.GetBlockType(blockX - 1, blockY, blockZ) != BlockType.LavaFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[3 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[5], scale) + pos, Vector3.Scale(waterFlowPosList[4], scale) + pos, Vector3.Scale(waterFlowPosList[0 + bottomOffset], scale) + pos, 1f, chunk, BlockType.LavaFlow, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX + 1, blockY, blockZ) || map.GetBlockType(blockX + 1, blockY, blockZ) != BlockType.LavaFlow)
		{
			AddBlockFaceSimple(Vector3.Scale(waterFlowPosList[1 + bottomOffset], scale) + pos, Vector3.Scale(waterFlowPosList[7], scale) + pos, Vector3.Scale(waterFlowPosList[6], scale) + pos, Vector3.Scale(waterFlowPosList[2 + bottomOffset], scale) + pos, 1f, chunk, BlockType.LavaFlow, 0, blockLight);
		}
		isSetUV = false;
	}

	/// <summary>
	/// Flat quad at heightOffset above the cell floor. The 3,2,1,0 order and the optional 0,1,2,3
	/// copy have opposite windings, so addBottomFace makes the quad show from both sides.
	/// </summary>
	public void AddPlane(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, BlockType blockType, float heightOffset, bool addBottomFace, byte blockLight)
	{
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, heightOffset, 0.5f);
		AddBlockFaceSimple(blockBottomPosList[3] + pos, blockBottomPosList[2] + pos, blockBottomPosList[1] + pos, blockBottomPosList[0] + pos, 1f, chunk, blockType, 0, blockLight);
		if (addBottomFace)
		{
			AddBlockFaceSimple(blockBottomPosList[0] + pos, blockBottomPosList[1] + pos, blockBottomPosList[2] + pos, blockBottomPosList[3] + pos, 1f, chunk, blockType, 0, blockLight);
		}
	}

	/// <summary>
	/// Box whose top vertices are scaled by height, while the bottom vertices stay at the floor; a
	/// height of 0.5 puts the top at y + 0.5. Faces are culled against the same block type, and
	/// there is no bottom face.
	/// </summary>
	public void AddVarHeightCube(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, BlockType blockType, float height, byte blockLight)
	{
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		Vector3 scale = new Vector3(1f, height, 1f);
		if (!map.IsBlockExist(blockX, blockY + 1, blockZ) || map.GetBlockType(blockX, blockY + 1, blockZ) != blockType)
		{
			// The top gets occlusion and smooth light through AddBlockFace. It uses the
			// Bottom-direction tables that the chunk loop uses for an upward face, with this
			// block's own cell standing in for the open cell. The Vector3 overload passes a
			// stepAdd of 0.1.
			CalculateAOList(AdjacentFaceDirection.Bottom, blockX, blockY, blockZ);
			AddBlockFace(Vector3.Scale(blockBottomPosList[4], scale) + pos, Vector3.Scale(blockBottomPosList[5], scale) + pos, Vector3.Scale(blockBottomPosList[6], scale) + pos, Vector3.Scale(blockBottomPosList[7], scale) + pos, 1f, chunk, blockType, BlockFace.Top, blockLight);
		}
		// setUV is read only while isSetUV is true.
		setUV = Vector2.zero;
		if (!map.IsBlockExist(blockX, blockY, blockZ + 1) || map.GetBlockType(blockX, blockY, blockZ + 1) != blockType)
		{
			// Sides use flat light with a factor of 0.8. Their lower vertices are unscaled, so
			// every side starts at the floor.
			AddBlockFaceSimple(blockBottomPosList[2] + pos, Vector3.Scale(blockBottomPosList[6], scale) + pos, Vector3.Scale(blockBottomPosList[5], scale) + pos, blockBottomPosList[3] + pos, 0.8f, chunk, blockType, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX, blockY, blockZ - 1) || map.GetBlockType(blockX, blockY, blockZ - 1) != blockType)
		{
			AddBlockFaceSimple(blockBottomPosList[0] + pos, Vector3.Scale(blockBottomPosList[4], scale) + pos, Vector3.Scale(blockBottomPosList[7], scale) + pos, blockBottomPosList[1] + pos, 0.8f, chunk, blockType, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX - 1, blockY, blockZ) || map.GetBlockType(blockX - 1, blockY, blockZ) != blockType)
		{
			AddBlockFaceSimple(blockBottomPosList[3] + pos, Vector3.Scale(blockBottomPosList[5], scale) + pos, Vector3.Scale(blockBottomPosList[4], scale) + pos, blockBottomPosList[0] + pos, 0.8f, chunk, blockType, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX + 1, blockY, blockZ) || map.GetBlockType(blockX + 1, blockY, blockZ) != blockType)
		{
			AddBlockFaceSimple(blockBottomPosList[1] + pos, Vector3.Scale(blockBottomPosList[7], scale) + pos, Vector3.Scale(blockBottomPosList[6], scale) + pos, blockBottomPosList[2] + pos, 0.8f, chunk, blockType, 0, blockLight);
		}
	}

	/// <summary>
	/// Each set bit of the metadata puts a quad on one wall of the cell, drawn in both windings:
	/// bit 1 on z = +0.5, bit 2 on x = -0.5, bit 4 on z = -0.5 and bit 8 on x = +0.5. Metadata 5
	/// gives two walls, and 0 gives none. The tint comes from the biome at the chunk-local column.
	/// </summary>
	public void AddVine(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		BlockType blockType = BlockType.Vine;
		blockColorMultiplier = Block.blocks[(int)blockType].ColorMultiplier(Biome.biomeList[chunk.GetBiomeAt(x, z)], blockType);
		int blockMetaData = chunk.GetBlockMetaData(x, y, z);
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		if ((blockMetaData & 1) != 0)
		{
			AddBlockFaceSimple(blockBottomPosList[2] + pos, blockBottomPosList[6] + pos, blockBottomPosList[5] + pos, blockBottomPosList[3] + pos, 1f, chunk, blockType, 0, blockLight);
			AddBlockFaceSimple(blockBottomPosList[3] + pos, blockBottomPosList[5] + pos, blockBottomPosList[6] + pos, blockBottomPosList[2] + pos, 1f, chunk, blockType, 0, blockLight);
		}
		if ((blockMetaData & 2) != 0)
		{
			AddBlockFaceSimple(blockBottomPosList[3] + pos, blockBottomPosList[5] + pos, blockBottomPosList[4] + pos, blockBottomPosList[0] + pos, 1f, chunk, blockType, 0, blockLight);
			AddBlockFaceSimple(blockBottomPosList[0] + pos, blockBottomPosList[4] + pos, blockBottomPosList[5] + pos, blockBottomPosList[3] + pos, 1f, chunk, blockType, 0, blockLight);
		}
		if ((blockMetaData & 4) != 0)
		{
			AddBlockFaceSimple(blockBottomPosList[0] + pos, blockBottomPosList[4] + pos, blockBottomPosList[7] + pos, blockBottomPosList[1] + pos, 1f, chunk, blockType, 0, blockLight);
			AddBlockFaceSimple(blockBottomPosList[1] + pos, blockBottomPosList[7] + pos, blockBottomPosList[4] + pos, blockBottomPosList[0] + pos, 1f, chunk, blockType, 0, blockLight);
		}
		if ((blockMetaData & 8) != 0)
		{
			AddBlockFaceSimple(blockBottomPosList[1] + pos, blockBottomPosList[7] + pos, blockBottomPosList[6] + pos, blockBottomPosList[2] + pos, 1f, chunk, blockType, 0, blockLight);
			AddBlockFaceSimple(blockBottomPosList[2] + pos, blockBottomPosList[6] + pos, blockBottomPosList[7] + pos, blockBottomPosList[1] + pos, 1f, chunk, blockType, 0, blockLight);
		}
		blockColorMultiplier = Color.white;
	}

	/// <summary>
	/// Full cube with flat light whose faces are skipped where the neighbour is BlockType.Glass.
	/// The blockType argument picks only the texture, so for another type the culling still
	/// compares against Glass.
	/// </summary>
	public void AddGlass(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight, BlockType blockType)
	{
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		Vector3 scale = new Vector3(1f, 1f, 1f);
		if (!map.IsBlockExist(blockX, blockY - 1, blockZ) || map.GetBlockType(blockX, blockY - 1, blockZ) != BlockType.Glass)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[0], scale) + pos, Vector3.Scale(blockBottomPosList[1], scale) + pos, Vector3.Scale(blockBottomPosList[2], scale) + pos, Vector3.Scale(blockBottomPosList[3], scale) + pos, 1f, chunk, blockType, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX, blockY + 1, blockZ) || map.GetBlockType(blockX, blockY + 1, blockZ) != BlockType.Glass)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[4], scale) + pos, Vector3.Scale(blockBottomPosList[5], scale) + pos, Vector3.Scale(blockBottomPosList[6], scale) + pos, Vector3.Scale(blockBottomPosList[7], scale) + pos, 1f, chunk, blockType, 0, blockLight);
		}
		setUV = Vector2.zero;
		if (!map.IsBlockExist(blockX, blockY, blockZ + 1) || map.GetBlockType(blockX, blockY, blockZ + 1) != BlockType.Glass)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[2], scale) + pos, Vector3.Scale(blockBottomPosList[6], scale) + pos, Vector3.Scale(blockBottomPosList[5], scale) + pos, Vector3.Scale(blockBottomPosList[3], scale) + pos, 1f, chunk, blockType, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX, blockY, blockZ - 1) || map.GetBlockType(blockX, blockY, blockZ - 1) != BlockType.Glass)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[0], scale) + pos, Vector3.Scale(blockBottomPosList[4], scale) + pos, Vector3.Scale(blockBottomPosList[7], scale) + pos, Vector3.Scale(blockBottomPosList[1], scale) + pos, 1f, chunk, blockType, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX - 1, blockY, blockZ) || map.GetBlockType(blockX - 1, blockY, blockZ) != BlockType.Glass)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[3], scale) + pos, Vector3.Scale(blockBottomPosList[5], scale) + pos, Vector3.Scale(blockBottomPosList[4], scale) + pos, Vector3.Scale(blockBottomPosList[0], scale) + pos, 1f, chunk, blockType, 0, blockLight);
		}
		if (!map.IsBlockExist(blockX + 1, blockY, blockZ) || map.GetBlockType(blockX + 1, blockY, blockZ) != BlockType.Glass)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[1], scale) + pos, Vector3.Scale(blockBottomPosList[7], scale) + pos, Vector3.Scale(blockBottomPosList[6], scale) + pos, Vector3.Scale(blockBottomPosList[2], scale) + pos, 1f, chunk, blockType, 0, blockLight);
		}
	}

	/// <summary>
	/// Box 0.1 wide and 0.6 tall around centerPos. upOffset moves only the top four vertices, which
	/// tilts the stick. Texture slots are 2 for the bottom, 0 for the top and 1 for the sides.
	/// </summary>
	public void AddTorchImp(Chunk chunk, Vector3 centerPos, Vector3 upOffset, byte blockLight)
	{
		Vector3 scale = new Vector3(0.1f, 0.6f, 0.1f);
		AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[0], scale) + centerPos, Vector3.Scale(blockBottomPosList[1], scale) + centerPos, Vector3.Scale(blockBottomPosList[2], scale) + centerPos, Vector3.Scale(blockBottomPosList[3], scale) + centerPos, 1f, chunk, BlockType.Torch, 2, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[4], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[5], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[6], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[7], scale) + centerPos + upOffset, 1f, chunk, BlockType.Torch, 0, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[2], scale) + centerPos, Vector3.Scale(blockBottomPosList[6], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[5], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[3], scale) + centerPos, 1f, chunk, BlockType.Torch, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[0], scale) + centerPos, Vector3.Scale(blockBottomPosList[4], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[7], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[1], scale) + centerPos, 1f, chunk, BlockType.Torch, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[3], scale) + centerPos, Vector3.Scale(blockBottomPosList[5], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[4], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[0], scale) + centerPos, 1f, chunk, BlockType.Torch, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[1], scale) + centerPos, Vector3.Scale(blockBottomPosList[7], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[6], scale) + centerPos + upOffset, Vector3.Scale(blockBottomPosList[2], scale) + centerPos, 1f, chunk, BlockType.Torch, 1, blockLight);
	}

	/// <summary>
	/// Metadata 1-4 mount the torch on a wall: the base moves 0.5 toward one side and up 0.2, and
	/// the top leans 0.3 back. Metadata 4 puts the base on the cell's low-x edge and leans the top
	/// toward +x. Any other value stands the torch upright in the middle.
	/// </summary>
	public void AddTorch(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		Vector3 centerPos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		Vector3 upOffset = Vector3.zero;
		int blockMetaData = chunk.GetBlockMetaData(x, y, z);
		float wallOffset = 0.5f;
		float heightOffset = 0.2f;
		float tilt = 0.3f;
		if (blockMetaData == 4)
		{
			centerPos += new Vector3(-wallOffset, heightOffset, 0f);
			upOffset += new Vector3(tilt, 0f, 0f);
		}
		else if (blockMetaData == 3)
		{
			centerPos += new Vector3(wallOffset, heightOffset, 0f);
			upOffset += new Vector3(-tilt, 0f, 0f);
		}
		else if (blockMetaData == 2)
		{
			centerPos += new Vector3(0f, heightOffset, wallOffset);
			upOffset += new Vector3(0f, 0f, -tilt);
		}
		else if (blockMetaData == 1)
		{
			centerPos += new Vector3(0f, heightOffset, -wallOffset);
			upOffset += new Vector3(0f, 0f, tilt);
		}
		AddTorchImp(chunk, centerPos, upOffset, blockLight);
	}

	/// <summary>
	/// Builds a 0.1-thick slab against one side of the cell. Each direction moves four corners of
	/// the unit box by 0.9 toward the opposite side; direction 1 moves the z = 0 corners to z =
	/// 0.9, leaving z 0.9..1. Metadata 0 or anything above 8 draws nothing.
	/// </summary>
	public void AddDoor(Chunk chunk, BlockType blockType, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		int blockMetaData = chunk.GetBlockMetaData(x, y, z);
		int direction = blockMetaData;
		// Metadata 5-8 fold onto 1-4 for the geometry; the unfolded value still chooses the
		// mirrored faces below.
		if (direction > 4)
		{
			direction -= 4;
		}
		Vector3 origin = Vector3.zero;
		origin.x = x;
		origin.y = y;
		origin.z = z;
		// Corners are rebuilt from blockVerticlePos on every call because the switch below edits
		// them in place.
		for (int i = 0; i < 8; i++)
		{
			doorVerticlePos[i] = blockVerticlePos[i] + origin;
		}
		// WoodDoor and IronDoor get only the bottom face (slot 2); any other type passed in gets
		// only the top face (slot 0).
		bool isDoor = blockType == BlockType.WoodDoor || blockType == BlockType.IronDoor;
		bool isNotDoor = !isDoor;
		switch (direction)
		{
		case 1:
			doorVerticlePos[0].z += 0.9f;
			doorVerticlePos[1].z += 0.9f;
			doorVerticlePos[4].z += 0.9f;
			doorVerticlePos[5].z += 0.9f;
			break;
		case 2:
			doorVerticlePos[2].z -= 0.9f;
			doorVerticlePos[3].z -= 0.9f;
			doorVerticlePos[6].z -= 0.9f;
			doorVerticlePos[7].z -= 0.9f;
			break;
		case 3:
			doorVerticlePos[0].x += 0.9f;
			doorVerticlePos[2].x += 0.9f;
			doorVerticlePos[4].x += 0.9f;
			doorVerticlePos[6].x += 0.9f;
			break;
		case 4:
			doorVerticlePos[1].x -= 0.9f;
			doorVerticlePos[3].x -= 0.9f;
			doorVerticlePos[5].x -= 0.9f;
			doorVerticlePos[7].x -= 0.9f;
			break;
		default:
			return;
		}
		if (direction == 1 || direction == 2)
		{
			if (isDoor)
			{
				AddBlockFaceSimple(doorVerticlePos[0], doorVerticlePos[1], doorVerticlePos[3], doorVerticlePos[2], 1f, chunk, blockType, 2, blockLight);
			}
			isReverseUV_U = false;
			if (isNotDoor)
			{
				AddBlockFaceSimple(doorVerticlePos[6], doorVerticlePos[7], doorVerticlePos[5], doorVerticlePos[4], 1f, chunk, blockType, 0, blockLight);
			}
			isReverseUV_U = false;
		}
		else
		{
			if (isDoor)
			{
				AddBlockFaceSimple(doorVerticlePos[1], doorVerticlePos[3], doorVerticlePos[2], doorVerticlePos[0], 1f, chunk, blockType, 2, blockLight);
			}
			isReverseUV_U = false;
			if (isNotDoor)
			{
				AddBlockFaceSimple(doorVerticlePos[4], doorVerticlePos[6], doorVerticlePos[7], doorVerticlePos[5], 1f, chunk, blockType, 0, blockLight);
			}
			isReverseUV_U = false;
		}
		// Four side faces follow. The two on the slab's thin edges use the Top slot and the two
		// broad ones use the Side slot. For the listed metadata values isReverseUV_U mirrors the
		// texture, and it is cleared after each face.
		BlockFace sideFace = BlockFace.Side;
		if (blockMetaData == 8 || blockMetaData == 3)
		{
			isReverseUV_U = true;
		}
		if (direction == 1 || direction == 2)
		{
			sideFace = BlockFace.Top;
		}
		// Low-x face.
		AddBlockFaceSimple(doorVerticlePos[2], doorVerticlePos[6], doorVerticlePos[4], doorVerticlePos[0], 1f, chunk, blockType, (byte)sideFace, blockLight);
		isReverseUV_U = false;
		sideFace = BlockFace.Side;
		if (blockMetaData == 4 || blockMetaData == 7)
		{
			isReverseUV_U = true;
		}
		if (direction == 1 || direction == 2)
		{
			sideFace = BlockFace.Top;
		}
		// High-x face.
		AddBlockFaceSimple(doorVerticlePos[1], doorVerticlePos[5], doorVerticlePos[7], doorVerticlePos[3], 1f, chunk, blockType, (byte)sideFace, blockLight);
		isReverseUV_U = false;
		sideFace = BlockFace.Side;
		if (blockMetaData == 1 || blockMetaData == 6)
		{
			isReverseUV_U = true;
		}
		if (direction == 3 || direction == 4)
		{
			sideFace = BlockFace.Top;
		}
		// Low-z face.
		AddBlockFaceSimple(doorVerticlePos[0], doorVerticlePos[4], doorVerticlePos[5], doorVerticlePos[1], 1f, chunk, blockType, (byte)sideFace, blockLight);
		isReverseUV_U = false;
		sideFace = BlockFace.Side;
		if (blockMetaData == 2 || blockMetaData == 5)
		{
			isReverseUV_U = true;
		}
		if (direction == 3 || direction == 4)
		{
			sideFace = BlockFace.Top;
		}
		// High-z face.
		AddBlockFaceSimple(doorVerticlePos[3], doorVerticlePos[7], doorVerticlePos[6], doorVerticlePos[2], 1f, chunk, blockType, (byte)sideFace, blockLight);
		isReverseUV_U = false;
	}

	/// <summary>
	/// Two layouts. When the block below neither has a solid top nor can burn, fire clings to each
	/// flammable neighbour: a double-sided quad on that side with its top edge leaning 0.2 into the
	/// cell, and one hanging under a flammable block above. Otherwise fire stands on the floor as
	/// four leaning double-sided quads on the cell's sides plus a cross from AddCrossFace.
	/// </summary>
	public void AddFire(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		Vector3 center = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		float halfSize = 0.5f;
		Vector3 facePos = center + new Vector3(0f, 0f, -halfSize);
		float tiltAmount = 0.2f;
		Vector3 tilt = new Vector3(0f, 0f, tiltAmount);
		if (!Block.fire.DoesBlockHaveSolidTopSurface(map, blockX, blockY - 1, blockZ) && !Block.fire.CanBlockCatchFire(map, blockX, blockY - 1, blockZ))
		{
			// This branch uses facePos and tilt as first set above, so it must stay first; each
			// later branch assigns both before use.
			if (Block.fire.CanBlockCatchFire(map, blockX, blockY, blockZ - 1))
			{
				AddBlockFaceSimple(blockFacePosList_Z[0] + facePos, blockFacePosList_Z[1] + facePos + tilt, blockFacePosList_Z[2] + facePos + tilt, blockFacePosList_Z[3] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
				AddBlockFaceSimple(blockFacePosList_Z[3] + facePos, blockFacePosList_Z[2] + facePos + tilt, blockFacePosList_Z[1] + facePos + tilt, blockFacePosList_Z[0] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			}
			if (Block.fire.CanBlockCatchFire(map, blockX, blockY, blockZ + 1))
			{
				tilt = new Vector3(0f, 0f, -tiltAmount);
				facePos = center + new Vector3(0f, 0f, halfSize);
				AddBlockFaceSimple(blockFacePosList_Z[0] + facePos, blockFacePosList_Z[1] + facePos + tilt, blockFacePosList_Z[2] + facePos + tilt, blockFacePosList_Z[3] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
				AddBlockFaceSimple(blockFacePosList_Z[3] + facePos, blockFacePosList_Z[2] + facePos + tilt, blockFacePosList_Z[1] + facePos + tilt, blockFacePosList_Z[0] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			}
			if (Block.fire.CanBlockCatchFire(map, blockX - 1, blockY, blockZ))
			{
				tilt = new Vector3(tiltAmount, 0f, 0f);
				facePos = center + new Vector3(-halfSize, 0f, 0f);
				AddBlockFaceSimple(blockFacePosList_X[0] + facePos, blockFacePosList_X[1] + facePos + tilt, blockFacePosList_X[2] + facePos + tilt, blockFacePosList_X[3] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
				AddBlockFaceSimple(blockFacePosList_X[3] + facePos, blockFacePosList_X[2] + facePos + tilt, blockFacePosList_X[1] + facePos + tilt, blockFacePosList_X[0] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			}
			if (Block.fire.CanBlockCatchFire(map, blockX + 1, blockY, blockZ))
			{
				tilt = new Vector3(-tiltAmount, 0f, 0f);
				facePos = center + new Vector3(halfSize, 0f, 0f);
				AddBlockFaceSimple(blockFacePosList_X[0] + facePos, blockFacePosList_X[1] + facePos + tilt, blockFacePosList_X[2] + facePos + tilt, blockFacePosList_X[3] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
				AddBlockFaceSimple(blockFacePosList_X[3] + facePos, blockFacePosList_X[2] + facePos + tilt, blockFacePosList_X[1] + facePos + tilt, blockFacePosList_X[0] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			}
			if (Block.fire.CanBlockCatchFire(map, blockX, blockY + 1, blockZ))
			{
				// Ceiling quad at y + 1 with two of its vertices dropped 0.2, so it slopes down
				// from one edge.
				tilt = new Vector3(0f, -tiltAmount, 0f);
				facePos = center + new Vector3(0f, 1f, 0f);
				AddBlockFaceSimple(blockFacePosList_Y[3] + facePos, blockFacePosList_Y[2] + facePos, blockFacePosList_Y[1] + facePos + tilt, blockFacePosList_Y[0] + facePos + tilt, 1f, chunk, BlockType.Fire, 1, blockLight);
				AddBlockFaceSimple(blockFacePosList_Y[1] + facePos, blockFacePosList_Y[0] + facePos, blockFacePosList_Y[3] + facePos + tilt, blockFacePosList_Y[2] + facePos + tilt, 1f, chunk, BlockType.Fire, 1, blockLight);
			}
		}
		else
		{
			AddBlockFaceSimple(blockFacePosList_Z[0] + facePos, blockFacePosList_Z[1] + facePos + tilt, blockFacePosList_Z[2] + facePos + tilt, blockFacePosList_Z[3] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			AddBlockFaceSimple(blockFacePosList_Z[3] + facePos, blockFacePosList_Z[2] + facePos + tilt, blockFacePosList_Z[1] + facePos + tilt, blockFacePosList_Z[0] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			tilt = new Vector3(0f, 0f, -tiltAmount);
			facePos = center + new Vector3(0f, 0f, halfSize);
			AddBlockFaceSimple(blockFacePosList_Z[0] + facePos, blockFacePosList_Z[1] + facePos + tilt, blockFacePosList_Z[2] + facePos + tilt, blockFacePosList_Z[3] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			AddBlockFaceSimple(blockFacePosList_Z[3] + facePos, blockFacePosList_Z[2] + facePos + tilt, blockFacePosList_Z[1] + facePos + tilt, blockFacePosList_Z[0] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			tilt = new Vector3(tiltAmount, 0f, 0f);
			facePos = center + new Vector3(-halfSize, 0f, 0f);
			AddBlockFaceSimple(blockFacePosList_X[0] + facePos, blockFacePosList_X[1] + facePos + tilt, blockFacePosList_X[2] + facePos + tilt, blockFacePosList_X[3] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			AddBlockFaceSimple(blockFacePosList_X[3] + facePos, blockFacePosList_X[2] + facePos + tilt, blockFacePosList_X[1] + facePos + tilt, blockFacePosList_X[0] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			tilt = new Vector3(-tiltAmount, 0f, 0f);
			facePos = center + new Vector3(halfSize, 0f, 0f);
			AddBlockFaceSimple(blockFacePosList_X[0] + facePos, blockFacePosList_X[1] + facePos + tilt, blockFacePosList_X[2] + facePos + tilt, blockFacePosList_X[3] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			AddBlockFaceSimple(blockFacePosList_X[3] + facePos, blockFacePosList_X[2] + facePos + tilt, blockFacePosList_X[1] + facePos + tilt, blockFacePosList_X[0] + facePos, 1f, chunk, BlockType.Fire, 1, blockLight);
			// AddCrossFace tints by biome and resets the tint to white afterwards.
			AddCrossFace(chunk, BlockType.Fire, blockX, blockY, blockZ, x, y, z, blockLight, 0);
		}
	}

	/// <summary>
	/// Four double-sided quads 0.3 from the centre on each side, forming a grid when seen from
	/// above.
	/// </summary>
	public void AddWheat(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		Vector3 center = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		// The growth metadata picks the texture slot, capped at 4, so metadata 7 still uses slot
		// 4.
		int stage = Mathf.Min(4, chunk.GetBlockMetaData(x, y, z));
		float inset = 0.3f;
		Vector3 facePos = center + new Vector3(0f, 0f, -inset);
		AddBlockFaceSimple(blockFacePosList_Z[0] + facePos, blockFacePosList_Z[1] + facePos, blockFacePosList_Z[2] + facePos, blockFacePosList_Z[3] + facePos, 1f, chunk, BlockType.Wheat, stage, blockLight);
		AddBlockFaceSimple(blockFacePosList_Z[3] + facePos, blockFacePosList_Z[2] + facePos, blockFacePosList_Z[1] + facePos, blockFacePosList_Z[0] + facePos, 1f, chunk, BlockType.Wheat, stage, blockLight);
		facePos = center + new Vector3(0f, 0f, inset);
		AddBlockFaceSimple(blockFacePosList_Z[0] + facePos, blockFacePosList_Z[1] + facePos, blockFacePosList_Z[2] + facePos, blockFacePosList_Z[3] + facePos, 1f, chunk, BlockType.Wheat, stage, blockLight);
		AddBlockFaceSimple(blockFacePosList_Z[3] + facePos, blockFacePosList_Z[2] + facePos, blockFacePosList_Z[1] + facePos, blockFacePosList_Z[0] + facePos, 1f, chunk, BlockType.Wheat, stage, blockLight);
		facePos = center + new Vector3(-inset, 0f, 0f);
		AddBlockFaceSimple(blockFacePosList_X[0] + facePos, blockFacePosList_X[1] + facePos, blockFacePosList_X[2] + facePos, blockFacePosList_X[3] + facePos, 1f, chunk, BlockType.Wheat, stage, blockLight);
		AddBlockFaceSimple(blockFacePosList_X[3] + facePos, blockFacePosList_X[2] + facePos, blockFacePosList_X[1] + facePos, blockFacePosList_X[0] + facePos, 1f, chunk, BlockType.Wheat, stage, blockLight);
		facePos = center + new Vector3(inset, 0f, 0f);
		AddBlockFaceSimple(blockFacePosList_X[0] + facePos, blockFacePosList_X[1] + facePos, blockFacePosList_X[2] + facePos, blockFacePosList_X[3] + facePos, 1f, chunk, BlockType.Wheat, stage, blockLight);
		AddBlockFaceSimple(blockFacePosList_X[3] + facePos, blockFacePosList_X[2] + facePos, blockFacePosList_X[1] + facePos, blockFacePosList_X[0] + facePos, 1f, chunk, BlockType.Wheat, stage, blockLight);
	}

	/// <summary>
	/// One single-sided quad on the wall given by metadata 1-4, scaled 0.9 in x and z so it sits
	/// 0.05 inside the cell edge: 1 on z = -0.45, 2 on z = +0.45, 3 on x = +0.45 and 4 on x =
	/// -0.45. Other values draw nothing.
	/// </summary>
	public void AddLadder(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		int blockMetaData = chunk.GetBlockMetaData(x, y, z);
		Vector3 scale = new Vector3(0.9f, 1f, 0.9f);
		if (blockMetaData == 1)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[1], scale) + pos, Vector3.Scale(blockBottomPosList[7], scale) + pos, Vector3.Scale(blockBottomPosList[4], scale) + pos, Vector3.Scale(blockBottomPosList[0], scale) + pos, 1f, chunk, BlockType.Ladder, 1, blockLight);
		}
		else if (blockMetaData == 2)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[3], scale) + pos, Vector3.Scale(blockBottomPosList[5], scale) + pos, Vector3.Scale(blockBottomPosList[6], scale) + pos, Vector3.Scale(blockBottomPosList[2], scale) + pos, 1f, chunk, BlockType.Ladder, 1, blockLight);
		}
		else if (blockMetaData == 3)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[2], scale) + pos, Vector3.Scale(blockBottomPosList[6], scale) + pos, Vector3.Scale(blockBottomPosList[7], scale) + pos, Vector3.Scale(blockBottomPosList[1], scale) + pos, 1f, chunk, BlockType.Ladder, 1, blockLight);
		}
		else if (blockMetaData == 4)
		{
			AddBlockFaceSimple(Vector3.Scale(blockBottomPosList[0], scale) + pos, Vector3.Scale(blockBottomPosList[4], scale) + pos, Vector3.Scale(blockBottomPosList[5], scale) + pos, Vector3.Scale(blockBottomPosList[3], scale) + pos, 1f, chunk, BlockType.Ladder, 1, blockLight);
		}
	}

	/// <summary>
	/// Scales x and z and keeps y. With blockPosList and 0.2 this gives the fence post, 0.2 wide
	/// and 1 tall.
	/// </summary>
	private Vector3 ScaleVectorXZ(Vector3 v, float scale)
	{
		return new Vector3(v.x * scale, v.y, v.z * scale);
	}

	/// <summary>
	/// Scales x and y and keeps z.
	/// </summary>
	private Vector3 ScaleVectorXY(Vector3 v, float scale)
	{
		return new Vector3(v.x * scale, v.y * scale, v.z);
	}

	/// <summary>
	/// Scales y and z and keeps x.
	/// </summary>
	private Vector3 ScaleVectorYZ(Vector3 v, float scale)
	{
		return new Vector3(v.x, v.y * scale, v.z * scale);
	}

	/// <summary>
	/// Scales x and z and halves y.
	/// </summary>
	private Vector3 ScaleVectorXZHalfY(Vector3 v, float scale)
	{
		return new Vector3(v.x * scale, v.y * 0.5f, v.z * scale);
	}

	/// <summary>
	/// Scales x and y and halves z, turning the ±0.5 cube into a piece 0.5 long in z; fence rails
	/// along z use it.
	/// </summary>
	private Vector3 ScaleVectorXYHalfZ(Vector3 v, float scale)
	{
		return new Vector3(v.x * scale, v.y * scale, v.z * 0.5f);
	}

	/// <summary>
	/// Scales y and z and halves x. With a scale of 0.1 this gives a rail 0.1 by 0.1 in section and
	/// 0.5 long in x.
	/// </summary>
	private Vector3 ScaleVectorYZHalfX(Vector3 v, float scale)
	{
		return new Vector3(v.x * 0.5f, v.y * scale, v.z * scale);
	}

	/// <summary>
	/// A central post plus, for each set metadata bit, three rails from the post to one edge: bit 1
	/// toward -x, bit 2 toward +z, bit 4 toward +x and bit 8 toward -z. Each rail is centred 0.25
	/// from the middle and is 0.5 long, so it spans from the centre to the cell edge.
	/// </summary>
	public void AddFence(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0.5f, 0.5f);
		float scale = 0.2f;
		AddBlockFaceSimple(ScaleVectorXZ(blockPosList[7], scale) + pos, ScaleVectorXZ(blockPosList[6], scale) + pos, ScaleVectorXZ(blockPosList[5], scale) + pos, ScaleVectorXZ(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(ScaleVectorXZ(blockPosList[0], scale) + pos, ScaleVectorXZ(blockPosList[1], scale) + pos, ScaleVectorXZ(blockPosList[2], scale) + pos, ScaleVectorXZ(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(ScaleVectorXZ(blockPosList[4], scale) + pos, ScaleVectorXZ(blockPosList[5], scale) + pos, ScaleVectorXZ(blockPosList[1], scale) + pos, ScaleVectorXZ(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(ScaleVectorXZ(blockPosList[3], scale) + pos, ScaleVectorXZ(blockPosList[2], scale) + pos, ScaleVectorXZ(blockPosList[6], scale) + pos, ScaleVectorXZ(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		// The post's top (slot 0) and bottom (slot 2) pass an offset of 0.2, which insets their
		// UVs by 0.2 of the tile width on every edge.
		AddBlockFaceSimple(ScaleVectorXZ(blockPosList[1], scale) + pos, ScaleVectorXZ(blockPosList[5], scale) + pos, ScaleVectorXZ(blockPosList[6], scale) + pos, ScaleVectorXZ(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
		AddBlockFaceSimple(ScaleVectorXZ(blockPosList[4], scale) + pos, ScaleVectorXZ(blockPosList[0], scale) + pos, ScaleVectorXZ(blockPosList[3], scale) + pos, ScaleVectorXZ(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
		int blockMetaData = chunk.GetBlockMetaData(x, y, z);
		Vector3 center = pos;
		if ((blockMetaData & 1) != 0)
		{
			pos = center - Vector3.right * 0.25f;
			scale = 0.1f;
			// Starts 0.6 above the centre and steps down 0.3 before each rail, placing the three
			// rails at +0.3, 0 and -0.3 around the post's centre.
			pos += Vector3.up * 0.6f;
			for (int i = 0; i < 3; i++)
			{
				pos -= Vector3.up * 0.3f;
				// Each rail gets five faces; the end that faces the post is left out.
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[7], scale) + pos, ScaleVectorYZHalfX(blockPosList[6], scale) + pos, ScaleVectorYZHalfX(blockPosList[5], scale) + pos, ScaleVectorYZHalfX(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[0], scale) + pos, ScaleVectorYZHalfX(blockPosList[1], scale) + pos, ScaleVectorYZHalfX(blockPosList[2], scale) + pos, ScaleVectorYZHalfX(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[4], scale) + pos, ScaleVectorYZHalfX(blockPosList[5], scale) + pos, ScaleVectorYZHalfX(blockPosList[1], scale) + pos, ScaleVectorYZHalfX(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[1], scale) + pos, ScaleVectorYZHalfX(blockPosList[5], scale) + pos, ScaleVectorYZHalfX(blockPosList[6], scale) + pos, ScaleVectorYZHalfX(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[4], scale) + pos, ScaleVectorYZHalfX(blockPosList[0], scale) + pos, ScaleVectorYZHalfX(blockPosList[3], scale) + pos, ScaleVectorYZHalfX(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
			}
		}
		if ((blockMetaData & 2) != 0)
		{
			pos = center + Vector3.forward * 0.25f;
			scale = 0.1f;
			pos += Vector3.up * 0.6f;
			for (int j = 0; j < 3; j++)
			{
				pos -= Vector3.up * 0.3f;
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[7], scale) + pos, ScaleVectorXYHalfZ(blockPosList[6], scale) + pos, ScaleVectorXYHalfZ(blockPosList[5], scale) + pos, ScaleVectorXYHalfZ(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[4], scale) + pos, ScaleVectorXYHalfZ(blockPosList[5], scale) + pos, ScaleVectorXYHalfZ(blockPosList[1], scale) + pos, ScaleVectorXYHalfZ(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[3], scale) + pos, ScaleVectorXYHalfZ(blockPosList[2], scale) + pos, ScaleVectorXYHalfZ(blockPosList[6], scale) + pos, ScaleVectorXYHalfZ(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[1], scale) + pos, ScaleVectorXYHalfZ(blockPosList[5], scale) + pos, ScaleVectorXYHalfZ(blockPosList[6], scale) + pos, ScaleVectorXYHalfZ(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[4], scale) + pos, ScaleVectorXYHalfZ(blockPosList[0], scale) + pos, ScaleVectorXYHalfZ(blockPosList[3], scale) + pos, ScaleVectorXYHalfZ(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
			}
		}
		if ((blockMetaData & 4) != 0)
		{
			pos = center + Vector3.right * 0.25f;
			scale = 0.1f;
			pos += Vector3.up * 0.6f;
			for (int k = 0; k < 3; k++)
			{
				pos -= Vector3.up * 0.3f;
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[7], scale) + pos, ScaleVectorYZHalfX(blockPosList[6], scale) + pos, ScaleVectorYZHalfX(blockPosList[5], scale) + pos, ScaleVectorYZHalfX(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[0], scale) + pos, ScaleVectorYZHalfX(blockPosList[1], scale) + pos, ScaleVectorYZHalfX(blockPosList[2], scale) + pos, ScaleVectorYZHalfX(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[3], scale) + pos, ScaleVectorYZHalfX(blockPosList[2], scale) + pos, ScaleVectorYZHalfX(blockPosList[6], scale) + pos, ScaleVectorYZHalfX(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[1], scale) + pos, ScaleVectorYZHalfX(blockPosList[5], scale) + pos, ScaleVectorYZHalfX(blockPosList[6], scale) + pos, ScaleVectorYZHalfX(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorYZHalfX(blockPosList[4], scale) + pos, ScaleVectorYZHalfX(blockPosList[0], scale) + pos, ScaleVectorYZHalfX(blockPosList[3], scale) + pos, ScaleVectorYZHalfX(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
			}
		}
		if ((blockMetaData & 8) != 0)
		{
			pos = center - Vector3.forward * 0.25f;
			scale = 0.1f;
			pos += Vector3.up * 0.6f;
			for (int l = 0; l < 3; l++)
			{
				pos -= Vector3.up * 0.3f;
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[0], scale) + pos, ScaleVectorXYHalfZ(blockPosList[1], scale) + pos, ScaleVectorXYHalfZ(blockPosList[2], scale) + pos, ScaleVectorXYHalfZ(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[4], scale) + pos, ScaleVectorXYHalfZ(blockPosList[5], scale) + pos, ScaleVectorXYHalfZ(blockPosList[1], scale) + pos, ScaleVectorXYHalfZ(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[3], scale) + pos, ScaleVectorXYHalfZ(blockPosList[2], scale) + pos, ScaleVectorXYHalfZ(blockPosList[6], scale) + pos, ScaleVectorXYHalfZ(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[1], scale) + pos, ScaleVectorXYHalfZ(blockPosList[5], scale) + pos, ScaleVectorXYHalfZ(blockPosList[6], scale) + pos, ScaleVectorXYHalfZ(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
				AddBlockFaceSimple(ScaleVectorXYHalfZ(blockPosList[4], scale) + pos, ScaleVectorXYHalfZ(blockPosList[0], scale) + pos, ScaleVectorXYHalfZ(blockPosList[3], scale) + pos, ScaleVectorXYHalfZ(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
			}
		}
	}

	/// <summary>
	/// Two posts 0.15 wide and 0.8 tall, 0.425 either side of the centre: along x for metadata 1,
	/// 2, 5 and 6, along z for 3, 4, 7 and 8. Other values put both posts at the centre. A panel
	/// 0.5 tall follows: a closed one across the cell for 1-4, or two half-width leaves swung to
	/// one side for 5-8.
	/// </summary>
	public void AddFenceGate(Chunk chunk, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0.5f, 0.5f);
		float postWidth = 0.15f;
		float postHeight = 0.8f;
		Vector3 scale = new Vector3(postWidth, postHeight, postWidth);
		Vector3 center = pos;
		int blockMetaData = chunk.GetBlockMetaData(x, y, z);
		// Only x or z moves to the first post. y stays at the centre, so a post of height 0.8
		// spans y + 0.1 to y + 0.9.
		if (blockMetaData == 1 || blockMetaData == 2 || blockMetaData == 5 || blockMetaData == 6)
		{
			pos.x = center.x - 0.425f;
		}
		else if (blockMetaData == 3 || blockMetaData == 4 || blockMetaData == 7 || blockMetaData == 8)
		{
			pos.z = center.z - 0.425f;
		}
		AddBlockFaceSimple(Vector3.Scale(blockPosList[7], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
		if (blockMetaData == 1 || blockMetaData == 2 || blockMetaData == 5 || blockMetaData == 6)
		{
			pos.x = center.x + 0.425f;
		}
		else if (blockMetaData == 3 || blockMetaData == 4 || blockMetaData == 7 || blockMetaData == 8)
		{
			pos.z = center.z + 0.425f;
		}
		AddBlockFaceSimple(Vector3.Scale(blockPosList[7], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
		AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
		// Closed gate: a 0.1-thick panel across x. Only its two broad faces, its top and its
		// bottom are drawn.
		if (blockMetaData == 1 || blockMetaData == 2)
		{
			pos = center;
			scale = new Vector3(1f, 0.5f, 0.1f);
			AddBlockFaceSimple(Vector3.Scale(blockPosList[7], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
			AddBlockFaceSimple(Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
			AddBlockFaceSimple(Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
			AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
		}
		else if (blockMetaData == 3 || blockMetaData == 4)
		{
			// Closed gate across z, with the same four faces.
			pos = center;
			scale = new Vector3(0.1f, 0.5f, 1f);
			AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
			AddBlockFaceSimple(Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
			AddBlockFaceSimple(Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
			AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
		}
		else if (blockMetaData == 5)
		{
			// Open leaves: pos.x += 0.85 * i adds 0, then 0.85, so the leaves sit at -0.425 and
			// +0.425. Each is 0.5 long and offset 0.25 toward -z here (+z for metadata 6), and
			// each leaves out one end face.
			pos = center + new Vector3(-0.425f, 0f, -0.25f);
			scale = new Vector3(0.1f, 0.5f, 0.5f);
			for (int i = 0; i < 2; i++)
			{
				pos.x += 0.85f * i;
				AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
			}
		}
		else if (blockMetaData == 6)
		{
			pos = center + new Vector3(-0.425f, 0f, 0.25f);
			scale = new Vector3(0.1f, 0.5f, 0.5f);
			for (int j = 0; j < 2; j++)
			{
				pos.x += 0.85f * j;
				AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[7], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
			}
		}
		else if (blockMetaData == 7)
		{
			// Same for metadata 7 and 8, with the leaves at z -0.425 and +0.425 and offset 0.25
			// toward -x (7) or +x (8).
			pos = center + new Vector3(-0.25f, 0f, -0.425f);
			scale = new Vector3(0.5f, 0.5f, 0.1f);
			for (int k = 0; k < 2; k++)
			{
				pos.z += 0.85f * k;
				AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[7], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
			}
		}
		else if (blockMetaData == 8)
		{
			pos = center + new Vector3(0.25f, 0f, -0.425f);
			scale = new Vector3(0.5f, 0.5f, 0.1f);
			for (int l = 0; l < 2; l++)
			{
				pos.z += 0.85f * l;
				AddBlockFaceSimple(Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, 1f, chunk, BlockType.Fence, 0, blockLight, 0.2f);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[4], scale) + pos, Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, Vector3.Scale(blockPosList[7], scale) + pos, 1f, chunk, BlockType.Fence, 2, blockLight, 0.2f);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[7], scale) + pos, Vector3.Scale(blockPosList[6], scale) + pos, Vector3.Scale(blockPosList[5], scale) + pos, Vector3.Scale(blockPosList[4], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
				AddBlockFaceSimple(Vector3.Scale(blockPosList[0], scale) + pos, Vector3.Scale(blockPosList[1], scale) + pos, Vector3.Scale(blockPosList[2], scale) + pos, Vector3.Scale(blockPosList[3], scale) + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
			}
		}
	}

	/// <summary>
	/// Box with four side faces plus a top and a bottom plane, chosen by orientation metadata 1-4.
	/// For each side, a switch picks the Side or Bottom texture slot and the mirroring, and a pair
	/// of checks drops the side where BedFeet and BedHead meet. With metadata 1, BedFeet omits its
	/// z = -0.5 face and BedHead its z = +0.5 face. Other metadata values draw no sides.
	/// </summary>
	public void AddBed(Chunk chunk, BlockType type, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight)
	{
		// The centre is at y + 0.5, so the sides span the full cell height.
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0.5f, 0.5f);
		int blockMetaData = chunk.GetBlockMetaData(x, y, z);
		BlockFace blockFace = BlockFace.Side;
		bool addFace = true;
		switch (blockMetaData)
		{
		case 1:
			blockFace = BlockFace.Side;
			isReverseUV_U = false;
			break;
		case 2:
			blockFace = BlockFace.Side;
			isReverseUV_U = true;
			break;
		case 3:
		case 4:
			blockFace = BlockFace.Bottom;
			isReverseUV_U = false;
			break;
		default:
			addFace = false;
			break;
		}
		if ((type == BlockType.BedFeet && blockMetaData == 3) || (type == BlockType.BedHead && blockMetaData == 4))
		{
			addFace = false;
		}
		if (addFace)
		{
			// x = -0.5 face.
			AddBlockFaceSimple(blockPosList[4] + pos, blockPosList[5] + pos, blockPosList[1] + pos, blockPosList[0] + pos, 1f, chunk, type, (byte)blockFace, blockLight);
		}
		addFace = true;
		switch (blockMetaData)
		{
		case 1:
			blockFace = BlockFace.Side;
			isReverseUV_U = true;
			break;
		case 2:
			blockFace = BlockFace.Side;
			isReverseUV_U = false;
			break;
		case 3:
		case 4:
			blockFace = BlockFace.Bottom;
			isReverseUV_U = false;
			break;
		default:
			addFace = false;
			break;
		}
		if ((type == BlockType.BedFeet && blockMetaData == 4) || (type == BlockType.BedHead && blockMetaData == 3))
		{
			addFace = false;
		}
		if (addFace)
		{
			// x = +0.5 face.
			AddBlockFaceSimple(blockPosList[3] + pos, blockPosList[2] + pos, blockPosList[6] + pos, blockPosList[7] + pos, 1f, chunk, type, (byte)blockFace, blockLight);
		}
		addFace = true;
		switch (blockMetaData)
		{
		case 1:
		case 2:
			blockFace = BlockFace.Bottom;
			isReverseUV_U = false;
			break;
		case 3:
			blockFace = BlockFace.Side;
			isReverseUV_U = false;
			break;
		case 4:
			blockFace = BlockFace.Side;
			isReverseUV_U = true;
			break;
		default:
			addFace = false;
			break;
		}
		if ((type == BlockType.BedFeet && blockMetaData == 2) || (type == BlockType.BedHead && blockMetaData == 1))
		{
			addFace = false;
		}
		if (addFace)
		{
			// z = +0.5 face.
			AddBlockFaceSimple(blockPosList[7] + pos, blockPosList[6] + pos, blockPosList[5] + pos, blockPosList[4] + pos, 1f, chunk, type, (byte)blockFace, blockLight);
		}
		addFace = true;
		switch (blockMetaData)
		{
		case 1:
		case 2:
			blockFace = BlockFace.Bottom;
			isReverseUV_U = false;
			break;
		case 3:
			blockFace = BlockFace.Side;
			isReverseUV_U = true;
			break;
		case 4:
			blockFace = BlockFace.Side;
			isReverseUV_U = false;
			break;
		default:
			addFace = false;
			break;
		}
		if ((type == BlockType.BedFeet && blockMetaData == 1) || (type == BlockType.BedHead && blockMetaData == 2))
		{
			addFace = false;
		}
		if (addFace)
		{
			// z = -0.5 face.
			AddBlockFaceSimple(blockPosList[0] + pos, blockPosList[1] + pos, blockPosList[2] + pos, blockPosList[3] + pos, 1f, chunk, type, (byte)blockFace, blockLight);
		}
		addFace = true;
		// Mirroring is off for the planes below.
		isReverseUV_U = false;
		// Moving the centre to y + 0.06 puts the top plane (the cube's y = +0.5 corners) at y +
		// 0.56. The four metadata cases rotate the vertex order so the texture turns with the bed;
		// other values leave the plane out.
		pos.y = y + 0.06f;
		if (blockMetaData == 1)
		{
			AddBlockFaceSimple(blockPosList[5] + pos, blockPosList[6] + pos, blockPosList[2] + pos, blockPosList[1] + pos, 1f, chunk, type, 0, blockLight);
		}
		else if (blockMetaData == 2)
		{
			AddBlockFaceSimple(blockPosList[2] + pos, blockPosList[1] + pos, blockPosList[5] + pos, blockPosList[6] + pos, 1f, chunk, type, 0, blockLight);
		}
		else if (blockMetaData == 3)
		{
			AddBlockFaceSimple(blockPosList[6] + pos, blockPosList[2] + pos, blockPosList[1] + pos, blockPosList[5] + pos, 1f, chunk, type, 0, blockLight);
		}
		else if (blockMetaData == 4)
		{
			AddBlockFaceSimple(blockPosList[1] + pos, blockPosList[5] + pos, blockPosList[6] + pos, blockPosList[2] + pos, 1f, chunk, type, 0, blockLight);
		}
		// A downward quad at y + 0.14 (0.64 - 0.5) using the Fence texture slot 1, drawn for every
		// metadata value.
		pos.y = y + 0.64f;
		AddBlockFaceSimple(blockPosList[4] + pos, blockPosList[0] + pos, blockPosList[3] + pos, blockPosList[7] + pos, 1f, chunk, BlockType.Fence, 1, blockLight);
	}

	/// <summary>
	/// Flat surface at y + 0.8, drawn twice with opposite windings, slot 0 for one side and slot 2
	/// for the other. It is skipped when the chunk-local block above is Water.
	/// </summary>
	public void AddLiquid(Chunk chunk, BlockType type, int x, int y, int z, byte blockLight)
	{
		if (chunk.GetBlockType(x, y + 1, z) == BlockType.Water)
		{
			return;
		}
		Vector3 pos = new Vector3(x + 0.5f, y + 0.8f, z + 0.5f);
		AddBlockFaceSimple(blockFacePosList_Y[3] + pos, blockFacePosList_Y[2] + pos, blockFacePosList_Y[1] + pos, blockFacePosList_Y[0] + pos, 1f, chunk, type, 0, blockLight);
		AddBlockFaceSimple(blockFacePosList_Y[0] + pos, blockFacePosList_Y[1] + pos, blockFacePosList_Y[2] + pos, blockFacePosList_Y[3] + pos, 1f, chunk, type, 2, blockLight);
	}

	/// <summary>
	/// Two diagonal planes through the cell, each drawn in both windings and tinted by the biome at
	/// the chunk-local column. The position shifts in x and z by half of the pair
	/// LCG.GenerateBlockLocalRandomPos returns for these chunk and block coordinates, and water
	/// lilies sit 0.25 lower.
	/// </summary>
	public void AddCrossFace(Chunk chunk, BlockType type, int blockX, int blockY, int blockZ, int x, int y, int z, byte blockLight, int metaData = 0)
	{
		blockColorMultiplier = Block.blocks[(int)type].ColorMultiplier(Biome.biomeList[chunk.GetBiomeAt(x, z)], type);
		Vector3 pos = new Vector3(x, y, z) + new Vector3(0.5f, 0f, 0.5f);
		if (type == BlockType.WaterLily)
		{
			pos -= Vector3.up * 0.25f;
		}
		Vector2 randomOffset = LCG.GenerateBlockLocalRandomPos(chunk.chunkX, chunk.chunkZ, blockX, blockZ);
		pos += new Vector3(randomOffset.x * 0.5f, 0f, randomOffset.y * 0.5f);
		AddBlockFaceSimple(blockBottomPosList[0] + pos, blockBottomPosList[4] + pos, blockBottomPosList[6] + pos, blockBottomPosList[2] + pos, 1f, chunk, type, metaData, blockLight);
		AddBlockFaceSimple(blockBottomPosList[2] + pos, blockBottomPosList[6] + pos, blockBottomPosList[4] + pos, blockBottomPosList[0] + pos, 1f, chunk, type, metaData, blockLight);
		AddBlockFaceSimple(blockBottomPosList[1] + pos, blockBottomPosList[7] + pos, blockBottomPosList[5] + pos, blockBottomPosList[3] + pos, 1f, chunk, type, metaData, blockLight);
		AddBlockFaceSimple(blockBottomPosList[3] + pos, blockBottomPosList[5] + pos, blockBottomPosList[7] + pos, blockBottomPosList[1] + pos, 1f, chunk, type, metaData, blockLight);
		blockColorMultiplier = Color.white;
	}

	/// <summary>
	/// Advances the current texture's vertex counter by one quad.
	/// </summary>
	private void AddVerticeIndex(Chunk chunk)
	{
		AddVerticeIndex(chunk, 4);
	}

	/// <summary>
	/// Vertex counters are kept per texture index, so chunk.genTextureIndex must be set first; the
	/// next quad's indices start at the new value.
	/// </summary>
	private void AddVerticeIndex(Chunk chunk, int addCount)
	{
		chunk.genMeshVerticeIndexList[chunk.genTextureIndex] += addCount;
	}

	/// <summary>
	/// Base index of the next quad in the current texture's lists; it is read before the four
	/// vertices are added.
	/// </summary>
	private int GetCurrentVerticeIndex(Chunk chunk)
	{
		return chunk.genMeshVerticeIndexList[chunk.genTextureIndex];
	}

	/// <summary>
	/// True when a block exists at these world coordinates and renders as a normal block; a null
	/// from map.GetBlock counts as no occluder.
	/// </summary>
	private bool IsBlockAO(int x, int y, int z)
	{
		Block block = map.GetBlock(x, y, z);
		return block != null && block.RenderAsNormalBlock();
	}

	/// <summary>
	/// World-coordinate form of the per-vertex sampling in the chunk loop. It fills the side and
	/// corner occlusion flags and, with smooth light on, averages lightValue over the non-normal
	/// cells around each vertex through the map, so chunk borders need no special cases. It must
	/// run just before the AddBlockFace call that consumes these arrays.
	/// </summary>
	private void CalculateAOList(AdjacentFaceDirection direction, int blockX, int blockY, int blockZ)
	{
		int dir = (int)direction;
		for (int i = 0; i < 4; i++)
		{
			isBlockFaceSideAOList[i] = IsBlockAO(blockX + sideAOOffset[dir][i].x, blockY + sideAOOffset[dir][i].y, blockZ + sideAOOffset[dir][i].z);
			isBlockPointCornerAOList[i] = IsBlockAO(blockX + cornerAOOffset[dir][i].x, blockY + cornerAOOffset[dir][i].y, blockZ + cornerAOOffset[dir][i].z);
		}
		if (isSmoothLight)
		{
			for (int j = 0; j < 4; j++)
			{
				int lightCount = 0;
				float lightSum = 0f;
				for (int k = 0; k < 4; k++)
				{
					int x = blockX + blockOffset[dir][j].x + blockOffsetAroundPoint[dir][k].x;
					int y = blockY + blockOffset[dir][j].y + blockOffsetAroundPoint[dir][k].y;
					int z = blockZ + blockOffset[dir][j].z + blockOffsetAroundPoint[dir][k].z;
					Block block = map.GetBlock(x, y, z);
					if (block != null && !block.RenderAsNormalBlock())
					{
						lightCount++;
						lightSum += lightValue[map.GetBlockLightValue(x, y, z)];
					}
				}
				// As in the chunk loop, the mean covers the counted samples only.
				blockPointLightList[j] = lightSum / lightCount;
			}
		}
	}

	/// <summary>
	/// Chooses which UV slot of the neighbour's material to show, given the direction from the
	/// viewing cell to that neighbour. Looking up shows its Bottom, and looking down shows its Top.
	/// Side faces show Front or Back when the neighbour has a front face and its metadata matches
	/// the tables, and Side otherwise.
	/// </summary>
	private BlockFace GetAdjacentBlockFace(AdjacentFaceDirection direction, BlockType blockType, int blockX, int blockY, int blockZ)
	{
		BlockFace blockFace = BlockFace.Side;
		// PortalBase shows Front whenever the neighbour's metadata is above 0, in every direction
		// including up and down.
		if (blockType == BlockType.PortalBase)
		{
			int dir = (int)direction;
			if (map.GetBlockMetaData(blockX + Vector3i.Directions[dir].x, blockY + Vector3i.Directions[dir].y, blockZ + Vector3i.Directions[dir].z) > 0)
			{
				blockFace = BlockFace.Front;
			}
			return blockFace;
		}
		if (direction == AdjacentFaceDirection.Top)
		{
			blockFace = BlockFace.Bottom;
		}
		else if (direction == AdjacentFaceDirection.Bottom)
		{
			// Reads the block directly below the viewing cell; FarmLand there with metadata 1
			// shows its Front slot on top.
			if (blockType == BlockType.FarmLand && map.GetBlockMetaData(blockX, blockY - 1, blockZ) == 1)
			{
				blockFace = BlockFace.Front;
			}
			else
			{
				blockFace = BlockFace.Top;
			}
		}
		else
		{
			int sideDir = (int)direction;
			if (Block.HasFrontFace(blockType) && map.GetBlockMetaData(blockX + Vector3i.Directions[sideDir].x, blockY + Vector3i.Directions[sideDir].y, blockZ + Vector3i.Directions[sideDir].z) == frontFaceMetaData[sideDir])
			{
				// Furnance and Oven switch to the Extra slot while the item converter at the
				// neighbour's world position reports processing. The choice is made at build time,
				// so a change shows only after the chunk is rebuilt.
				if (blockType == BlockType.Furnance || blockType == BlockType.Oven)
				{
					Vector3i key = new Vector3i(blockX, blockY, blockZ) + Vector3i.Directions[sideDir];
					if (MonoInstance<World>.instance.itemConverterCtrl.IsConverterProcessing(key))
					{
						blockFace = BlockFace.Extra;
					}
					else
					{
						blockFace = BlockFace.Front;
					}
				}
				else
				{
					blockFace = BlockFace.Front;
				}
			}
			else if (Block.HasFrontFace(blockType) && map.GetBlockMetaData(blockX + Vector3i.Directions[sideDir].x, blockY + Vector3i.Directions[sideDir].y, blockZ + Vector3i.Directions[sideDir].z) == backFaceMetaData[sideDir])
			{
				// Back when the neighbour's metadata equals backFaceMetaData for this direction.
				blockFace = BlockFace.Back;
			}
			else
			{
				blockFace = BlockFace.Side;
			}
		}
		return blockFace;
	}

	/// <summary>
	/// Single-cell form of the chunk loop body, in world coordinates. Any non-normal block emits
	/// its custom shape, then each existing solid neighbour gets its face with CalculateAOList
	/// occlusion and light and a stepAdd of 0.15. Unlike the loop, it has no snow exception and
	/// tints with the map-position ColorMultiplier overload.
	/// </summary>
	private void CreateDataMeshForBlock(int blockX, int blockY, int blockZ, Chunk chunk, int x, int y, int z)
	{
		BlockType blockType = chunk.GetBlockType(x, y, z);
		Block block = Block.blocks[(int)blockType];
		if (block.RenderAsNormalBlock())
		{
			return;
		}
		blockColorMultiplier = Color.white;
		byte blockLight = chunk.GetLightValue(x, y, z);
		if (blockType != BlockType.Air)
		{
			block.GenBlockMesh(this, map, blockX, blockY, blockZ, chunk, x, y, z, blockLight);
		}
		blockColorMultiplier = Color.white;
		BlockType neighborType = BlockType.Air;
		Block neighborBlock = null;
		BlockFace blockFace = BlockFace.Side;
		for (int i = 0; i < 6; i++)
		{
			int x2 = blockX + Vector3i.Directions[i].x;
			int y2 = blockY + Vector3i.Directions[i].y;
			int z2 = blockZ + Vector3i.Directions[i].z;
			// A neighbour that does not exist adds no face.
			if (map.IsBlockExist(x2, y2, z2))
			{
				neighborBlock = map.GetBlock(x2, y2, z2);
				if (neighborBlock.RenderAsNormalBlock())
				{
					neighborType = neighborBlock.type;
					if (neighborBlock.blockProperty.hasColor || i == 5)
					{
						blockColorMultiplier = Block.blocks[(int)neighborType].ColorMultiplier(map, x2, y2, z2);
					}
					CalculateAOList((AdjacentFaceDirection)i, blockX, blockY, blockZ);
					blockFace = GetAdjacentBlockFace((AdjacentFaceDirection)i, neighborType, blockX, blockY, blockZ);
					AddBlockFace(x + pointOffset[i][0].x, y + pointOffset[i][0].y, z + pointOffset[i][0].z, x + pointOffset[i][1].x, y + pointOffset[i][1].y, z + pointOffset[i][1].z, x + pointOffset[i][2].x, y + pointOffset[i][2].y, z + pointOffset[i][2].z, x + pointOffset[i][3].x, y + pointOffset[i][3].y, z + pointOffset[i][3].z, faceColorRatio[i], chunk, neighborType, blockFace, blockLight, 0.15f);
					blockColorMultiplier = Color.white;
				}
			}
		}
	}

	/// <summary>
	/// Vertex list of the texture chosen by chunk.genTextureIndex. The four getters index the same
	/// way, so one quad's data always lands in one texture's lists.
	/// </summary>
	private BetterList<Vector3> GetVertices(Chunk chunk)
	{
		return chunk.verticeMap[chunk.genTextureIndex];
	}

	private BetterList<Vector2> GetUvs(Chunk chunk)
	{
		return chunk.uvMap[chunk.genTextureIndex];
	}

	private BetterList<Color32> GetColors(Chunk chunk)
	{
		return chunk.colorMap[chunk.genTextureIndex];
	}

	private BetterList<int> GetIndices(Chunk chunk)
	{
		return chunk.indeiceMap[chunk.genTextureIndex];
	}

	/// <summary>
	/// Vector3 form used by AddVarHeightCube. stepAdd is 0.1 here, whereas the chunk loop passes
	/// 0.12 and CreateDataMeshForBlock passes 0.15.
	/// </summary>
	private void AddBlockFace(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4, float faceLightFactor, Chunk chunk, BlockType blockType, BlockFace blockFace, byte blockLight)
	{
		AddBlockFace(pos1.x, pos1.y, pos1.z, pos2.x, pos2.y, pos2.z, pos3.x, pos3.y, pos3.z, pos4.x, pos4.y, pos4.z, faceLightFactor, chunk, blockType, blockFace, blockLight, 0.1f);
	}

	/// <summary>
	/// Appends one quad with occlusion and per-vertex light; the caller must fill the side and
	/// corner flags, blockPointLightList and blockColorMultiplier first. Each solid side adds
	/// stepAdd to its two vertices. A solid corner adds twice stepAdd when neither adjacent side is
	/// solid, otherwise stepAdd. An open corner beside exactly one solid side adds another stepAdd.
	/// Each vertex colour is the tint with alpha equal to light times (1 - sum).
	/// </summary>
	private void AddBlockFace(float x1, float y1, float z1, float x2, float y2, float z2, float x3, float y3, float z3, float x4, float y4, float z4, float faceLightFactor, Chunk chunk, BlockType blockType, BlockFace blockFace, byte blockLight, float stepAdd = 0.15f)
	{
		// Selects the texture's list set; this must come before GetCurrentVerticeIndex and the
		// getters.
		chunk.genTextureIndex = BlockMaterialController.blockMaterials[(int)blockType].textureIndexs[0];
		int currentVerticeIndex = GetCurrentVerticeIndex(chunk);
		// Light scaled by the direction factor; it is replaced per vertex when isSmoothLight is
		// on.
		float faceLight = faceLightFactor * lightValue[blockLight];
		BetterList<Vector3> vertices = GetVertices(chunk);
		vertices.Add(new Vector3(x1, y1, z1));
		vertices.Add(new Vector3(x2, y2, z2));
		vertices.Add(new Vector3(x3, y3, z3));
		vertices.Add(new Vector3(x4, y4, z4));
		if (isAO)
		{
			for (int i = 0; i < 4; i++)
			{
				pointAOList[i] = 0f;
			}
			// With stepAdd 0.12 and only side 0 solid, this loop gives vertices 0 and 1 each 0.12.
			// The corner loop then adds 0.12 to each, because exactly one of their adjacent sides
			// is solid, so both end at 0.24 and scale light by 0.76.
			for (int j = 0; j < isBlockFaceSideAOList.Length; j++)
			{
				if (isBlockFaceSideAOList[j])
				{
					pointAOList[j] += stepAdd;
					pointAOList[j + 1 & 3] += stepAdd;
				}
			}
			for (int k = 0; k < isBlockPointCornerAOList.Length; k++)
			{
				if (isBlockPointCornerAOList[k])
				{
					// k - 1 + 4 & 3 is (k + 3) mod 4, the previous side; + binds tighter than &,
					// so 0 wraps to 3.
					if (!isBlockFaceSideAOList[k - 1 + 4 & 3] && !isBlockFaceSideAOList[k])
					{
						pointAOList[k] += stepAdd * 2f;
					}
					else
					{
						pointAOList[k] += stepAdd;
					}
				}
				else if ((!isBlockFaceSideAOList[k - 1 + 4 & 3] && isBlockFaceSideAOList[k]) || (isBlockFaceSideAOList[k - 1 + 4 & 3] && !isBlockFaceSideAOList[k]))
				{
					pointAOList[k] += stepAdd;
				}
			}
		}
		// By default the quad splits along the 0-2 diagonal, where each odd vertex already lies in
		// only one triangle. When exactly one even vertex is darkened, with zero or two odd ones,
		// splitting along 1-3 keeps that vertex in one triangle, so its darkening does not spread
		// over the whole quad. A sum must exceed 0.1 to count, so with a stepAdd of 0.1 a single
		// step is ignored.
		bool flipDiagonal = false;
		int evenCount = 0;
		int oddCount = 0;
		if (isAO)
		{
			for (int l = 0; l < pointAOList.Length; l++)
			{
				if (pointAOList[l] > 0.1f)
				{
					if ((l & 1) == 0)
					{
						evenCount++;
					}
					else
					{
						oddCount++;
					}
				}
				// Turns the sum into a multiplier; 0.24 becomes 0.76.
				pointAOList[l] = 1f - pointAOList[l];
			}
			if (evenCount == 1 && (oddCount == 0 || oddCount == 2))
			{
				flipDiagonal = true;
			}
		}
		// Color is a struct, so writing alpha to this local copy leaves the field's tint as it
		// was.
		Color blockColorMultiplier = this.blockColorMultiplier;
		blockColorMultiplier.a = faceLight;
		BetterList<Color32> colors = GetColors(chunk);
		if (isAO)
		{
			for (int m = 0; m < pointAOList.Length; m++)
			{
				if (isSmoothLight)
				{
					blockColorMultiplier.a = blockPointLightList[m];
				}
				blockColorMultiplier.a *= pointAOList[m];
				// Adding converts Color to Color32, clamping each channel to 0..1 before scaling
				// it to a byte.
				colors.Add(blockColorMultiplier);
			}
		}
		else
		{
			for (int n = 0; n < 4; n++)
			{
				if (isSmoothLight)
				{
					blockColorMultiplier.a = blockPointLightList[n];
				}
				colors.Add(blockColorMultiplier);
			}
		}
		// Two triangles per quad: six indices offset by the base read at the start.
		BetterList<int> indices = GetIndices(chunk);
		if (flipDiagonal)
		{
			indices.Add(currentVerticeIndex + 1);
			indices.Add(currentVerticeIndex + 2);
			indices.Add(currentVerticeIndex + 3);
			indices.Add(currentVerticeIndex + 3);
			indices.Add(currentVerticeIndex);
			indices.Add(currentVerticeIndex + 1);
		}
		else
		{
			indices.Add(currentVerticeIndex);
			indices.Add(currentVerticeIndex + 1);
			indices.Add(currentVerticeIndex + 2);
			indices.Add(currentVerticeIndex + 2);
			indices.Add(currentVerticeIndex + 3);
			indices.Add(currentVerticeIndex);
		}
		// The BlockFace value selects the UV rectangle. A 0.001 inset on each edge keeps sampling
		// off the tile border, and the corner order (min, min), (min, max), (max, max), (max, min)
		// follows the vertex order.
		Rect rect = BlockMaterialController.blockMaterials[(int)blockType].uvs[(int)blockFace];
		BetterList<Vector2> uvs = GetUvs(chunk);
		uvs.Add(new Vector2(rect.x + 0.001f, rect.y + 0.001f));
		uvs.Add(new Vector2(rect.x + 0.001f, rect.y + rect.height - 0.001f));
		uvs.Add(new Vector2(rect.x + rect.width - 0.001f, rect.y + rect.height - 0.001f));
		uvs.Add(new Vector2(rect.x + rect.width - 0.001f, rect.y + 0.001f));
		// Advances the counter by 4, so the next quad's indices start after these vertices.
		AddVerticeIndex(chunk);
	}

	/// <summary>
	/// Appends one quad with a single colour for all four vertices: the tint with alpha equal to
	/// color times lightValue[blockLight]. blockTextureIndex selects the UV rectangle directly. UVs
	/// come from setUV, a mirrored rectangle or the plain rectangle, in that order of priority by
	/// isSetUV and isReverseUV_U. No occlusion or diagonal flip is applied.
	/// </summary>
	private void AddBlockFaceSimple(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4, float color, Chunk chunk, BlockType blockType, int blockTextureIndex, byte blockLight, float offset = 0f)
	{
		chunk.genTextureIndex = BlockMaterialController.blockMaterials[(int)blockType].textureIndexs[0];
		int currentVerticeIndex = GetCurrentVerticeIndex(chunk);
		float faceLight = color * lightValue[blockLight];
		float uvInset = 0.001f;
		BetterList<Vector3> vertices = GetVertices(chunk);
		vertices.Add(pos1);
		vertices.Add(pos2);
		vertices.Add(pos3);
		vertices.Add(pos4);
		Color blockColorMultiplier = this.blockColorMultiplier;
		blockColorMultiplier.a = faceLight;
		BetterList<Color32> colors = GetColors(chunk);
		colors.Add(blockColorMultiplier);
		colors.Add(blockColorMultiplier);
		colors.Add(blockColorMultiplier);
		colors.Add(blockColorMultiplier);
		BetterList<int> indices = GetIndices(chunk);
		indices.Add(currentVerticeIndex);
		indices.Add(currentVerticeIndex + 1);
		indices.Add(currentVerticeIndex + 2);
		indices.Add(currentVerticeIndex + 2);
		indices.Add(currentVerticeIndex + 3);
		indices.Add(currentVerticeIndex);
		Rect rect = BlockMaterialController.blockMaterials[(int)blockType].uvs[blockTextureIndex];
		BetterList<Vector2> uvs = GetUvs(chunk);
		if (isSetUV)
		{
			for (int i = 0; i < 4; i++)
			{
				uvs.Add(setUV);
			}
		}
		else if (isReverseUV_U)
		{
			// offset is a fraction of the tile width added to the 0.001 inset on every edge. With
			// a width of 0.0625 and an offset of 0.2, the inset is 0.0125 + 0.001 = 0.0135.
			offset = rect.width * offset;
			uvInset += offset;
			// Same corners with u reversed, which mirrors the texture horizontally.
			uvs.Add(new Vector2(rect.x + rect.width - uvInset, rect.y + uvInset));
			uvs.Add(new Vector2(rect.x + rect.width - uvInset, rect.y + rect.height - uvInset));
			uvs.Add(new Vector2(rect.x + uvInset, rect.y + rect.height - uvInset));
			uvs.Add(new Vector2(rect.x + uvInset, rect.y + uvInset));
		}
		else
		{
			offset = rect.width * offset;
			uvInset += offset;
			uvs.Add(new Vector2(rect.x + uvInset, rect.y + uvInset));
			uvs.Add(new Vector2(rect.x + uvInset, rect.y + rect.height - uvInset));
			uvs.Add(new Vector2(rect.x + rect.width - uvInset, rect.y + rect.height - uvInset));
			uvs.Add(new Vector2(rect.x + rect.width - uvInset, rect.y + uvInset));
		}
		AddVerticeIndex(chunk);
	}

	/// <summary>
	/// Builds each chunk in the list, through the batch processor when World.isUseMultiThread is
	/// set and otherwise one after another on the calling thread. GenerateMesh skips chunks whose
	/// needGenMesh is clear.
	/// </summary>
	public void GenerateMeshes(List<Chunk> chunks)
	{
		if (World.isUseMultiThread)
		{
			m_BatchProcessor.Process(1, chunks, new Action<Chunk>(GenerateMesh), false);
		}
		else
		{
			for (int i = 0; i < chunks.Count; i++)
			{
				GenerateMesh(chunks[i]);
			}
		}
	}

	/// <summary>
	/// Same as GenerateMesh.
	/// </summary>
	public void GenMesh(Chunk chunk)
	{
		GenerateMesh(chunk);
	}
}
