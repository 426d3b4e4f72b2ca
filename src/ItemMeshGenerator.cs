/*
 * Builds meshes that show a block or an item. GenBlockMesh writes a unit cube centred on the
 * origin, giving each face its own four vertices, colors and atlas UVs, then sets the renderer
 * material to the fallMaterials entry for the block's first texture index. GenPlaneMesh writes one
 * flat square quad with UVs from the item atlas. Both clear and refill the same instance lists
 * before copying them into a new Mesh, so one generator builds one mesh at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemMeshGenerator {
	public enum PlaneType {
		Small = 0,
		Normal = 1,
	}

	/// <summary>
	/// Index of the first vertex of the next block face; each face adds 4.
	/// </summary>
	private int blockGenIndex; //denote block face number being generated
	private List<int> blockIndices = new List<int>();
	private List<Vector3> blockVertices = new List<Vector3>();
	private List<Vector2> blockUVs = new List<Vector2>();
	private List<Color32> blockColors = new List<Color32>();

	/// <summary>
	/// Cube corners: 0 to 3 lie at z = -0.5 and 4 to 7 at z = +0.5.
	/// </summary>
	private Vector3[] blockPosList = {
		new Vector3(-.5f, -.5f, -.5f),//0
		new Vector3(-.5f, .5f, -.5f),//1
		new Vector3(.5f, .5f, -.5f),//2
		new Vector3(.5f, -.5f, -.5f),//3
		new Vector3(-.5f, -.5f, .5f),//4
		new Vector3(-.5f, .5f, .5f),//5
		new Vector3(.5f, .5f, .5f),//6
		new Vector3(.5f, -.5f, .5f),//7
	};

	private Vector3[] planePosList = {
		new Vector3(-.25f, -.25f, 0),
		new Vector3(-.25f, .25f, 0),
		new Vector3(.25f, .25f, 0),
		new Vector3(.25f, -.25f, 0)
	};
	
	private Vector3[] smallPlanePosList = {
		new Vector3(-.125f, -.125f, 0),
		new Vector3(-.125f, .125f, 0),
		new Vector3(.125f, .125f, 0),
		new Vector3(.125f, -.125f, 0)
	};

	public ItemMeshGenerator()
	{}

	public void GenBlockMesh(BlockType blockType, MeshFilter meshFilter)
	{
		Mesh mesh = new Mesh();
		blockIndices.Clear();
		blockVertices.Clear();
		blockUVs.Clear();
		blockColors.Clear();
		blockGenIndex = 0;

		// Front and back use their own texture only when the block has a front face; otherwise
		// they take the side texture.
		GenFace(blockPosList[7], blockPosList[6], blockPosList[5], blockPosList[4], blockType, Block.HasFrontFace(blockType)?BlockFace.Front:BlockFace.Side);	//front
		GenFace(blockPosList[0], blockPosList[1], blockPosList[2], blockPosList[3], blockType, Block.HasFrontFace(blockType)?BlockFace.Back:BlockFace.Side);	//back
		GenFace(blockPosList[4], blockPosList[5], blockPosList[1], blockPosList[0], blockType, BlockFace.Side);	//left
		GenFace(blockPosList[3], blockPosList[2], blockPosList[6], blockPosList[7], blockType, BlockFace.Side);	//right
		GenFace(blockPosList[1], blockPosList[5], blockPosList[6], blockPosList[2], blockType, BlockFace.Top);	//up
		GenFace(blockPosList[4], blockPosList[0], blockPosList[3], blockPosList[7], blockType, BlockFace.Bottom);	//down
		
		mesh.vertices = blockVertices.ToArray();
		mesh.triangles = blockIndices.ToArray();
		mesh.uv = blockUVs.ToArray();
		mesh.colors32 = blockColors.ToArray();
		meshFilter.mesh = mesh;
		// A block without a material gets an empty mesh, since GenFace skipped every face, and
		// keeps its renderer material.
		if (BlockMaterialController.blockMaterials[(int)blockType] == null) return;
		int textureIndex = BlockMaterialController.blockMaterials[(int)blockType].textureIndexs[0];
		meshFilter.renderer.material = BlockMaterialController.instance.fallMaterials[textureIndex];
	}

	private void GenFace(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4, BlockType blockType, BlockFace blockFace)
	{
		if (BlockMaterialController.blockMaterials[(int)blockType] == null) return;
		//Add vertices
		blockVertices.Add(pos1);
		blockVertices.Add(pos2);
		blockVertices.Add(pos3);
		blockVertices.Add(pos4);
		
		// Colored blocks and every top face are tinted with the plain-biome color multiplier;
		// other faces stay white.
		if (Block.blocks[(int)blockType].blockProperty.hasColor || blockFace == BlockFace.Top)
		{
			blockColors.Add(Block.blocks[(int)blockType].ColorMultiplier(Biome.plain, blockType));
			blockColors.Add(Block.blocks[(int)blockType].ColorMultiplier(Biome.plain, blockType));
			blockColors.Add(Block.blocks[(int)blockType].ColorMultiplier(Biome.plain, blockType));
			blockColors.Add(Block.blocks[(int)blockType].ColorMultiplier(Biome.plain, blockType));
		}
		else
		{
			blockColors.Add(Color.white);
			blockColors.Add(Color.white);
			blockColors.Add(Color.white);
			blockColors.Add(Color.white);
		}
		//Add Indice
		blockIndices.Add(blockGenIndex);
		blockIndices.Add(blockGenIndex + 1);
		blockIndices.Add(blockGenIndex + 2);
		blockIndices.Add(blockGenIndex + 2);
		blockIndices.Add(blockGenIndex + 3);
		blockIndices.Add(blockGenIndex);
		//Set uv
		Rect uv = BlockMaterialController.blockMaterials[6].uvs[0];//default is wood
		// When the block has no UV for this face, the first rect of material 6 is used.
		if((byte)blockFace < BlockMaterialController.blockMaterials[(int)blockType].uvs.Length)
			uv = BlockMaterialController.blockMaterials[(int)blockType].uvs[(int)blockFace];
		// The 0.001 inset keeps sampling inside the atlas cell so neighbouring texels do not bleed
		// onto the face.
		blockUVs.Add(new Vector2(uv.x + 0.001f, uv.y + 0.001f));
		blockUVs.Add(new Vector2(uv.x + 0.001f, uv.y + uv.height - 0.001f));
		blockUVs.Add(new Vector2(uv.x + uv.width - 0.001f, uv.y + uv.height - 0.001f));
		blockUVs.Add(new Vector2(uv.x + uv.width - 0.001f, uv.y + 0.001f));
		// Each face's indices are base, +1, +2 and +2, +3, base; advancing by four moves the next
		// face past these vertices.
		blockGenIndex += 4;
	}

	public void GenPlaneMesh(int itemID, MeshFilter meshFilter, PlaneType planeType)
	{
		Mesh mesh = new Mesh();
		blockIndices.Clear();
		blockVertices.Clear();
		blockUVs.Clear();

		// Normal planes are 0.5 units wide and small ones 0.25; no vertex colors are set.
		if (planeType == PlaneType.Normal)
			GenFace(planePosList[0], planePosList[1], planePosList[2], planePosList[3], itemID);
		else
			GenFace(smallPlanePosList[0], smallPlanePosList[1], smallPlanePosList[2], smallPlanePosList[3], itemID);
		
		mesh.vertices = blockVertices.ToArray();
		mesh.triangles = blockIndices.ToArray();
		mesh.uv = blockUVs.ToArray();
		meshFilter.mesh = mesh;
	}
	
	/// <summary>
	/// Indices start at 0 because a plane mesh holds this one quad, and the order 0,3,2 and 2,1,0
	/// winds opposite to block faces. The UV rect comes from the atlas entry that itemUVIndex maps
	/// itemID to.
	/// </summary>
	public void GenFace(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4, int itemID)
	{
		//Add vertices
		blockVertices.Add(pos1);
		blockVertices.Add(pos2);
		blockVertices.Add(pos3);
		blockVertices.Add(pos4);

		//Add Indice
		blockIndices.Add(0);
		blockIndices.Add(3);
		blockIndices.Add(2);
		blockIndices.Add(2);
		blockIndices.Add(1);
		blockIndices.Add(0);
		//Set uv
		Rect uv = ItemMaterialController.instance.itemUVArray[ItemMaterialController.instance.itemUVIndex[itemID]].uv;
		blockUVs.Add(new Vector2(uv.x + 0.001f, uv.y + 0.001f));
		blockUVs.Add(new Vector2(uv.x + 0.001f, uv.y + uv.height - 0.001f));
		blockUVs.Add(new Vector2(uv.x + uv.width - 0.001f, uv.y + uv.height - 0.001f));
		blockUVs.Add(new Vector2(uv.x + uv.width - 0.001f, uv.y + 0.001f));
	}
}
