using System.Linq;
using UnityEngine;

//The texture of the flat items: a grid of icons, one cell for each item drawn as a plane
public class ItemMaterialController : MonoInstance<ItemMaterialController>
{
	public class ItemUV
	{
		public Rect uv;
	}

	public const int GRID_SIZE = 16;

	//Cell of each item id, -1: drawn as a block (read by ItemFileReader.SetItemBasic)
	public static int[] uvIndexList = Enumerable.Repeat(-1, 1024).ToArray();

	public ItemUV[] itemUVArray;

	public int[] itemUVIndex
	{
		get { return uvIndexList; }
	}

	private void Awake()
	{
		base.Awake();
		float size = 1f / GRID_SIZE;
		itemUVArray = new ItemUV[GRID_SIZE * GRID_SIZE];
		for (int i = 0; i < itemUVArray.Length; i++)
		{
			itemUVArray[i] = new ItemUV();
			itemUVArray[i].uv = new Rect(i % GRID_SIZE * size, 1f - (i / GRID_SIZE + 1) * size, size, size);
		}
	}
}
