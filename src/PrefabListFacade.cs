/*
 * Indexed version of the prefab facade. It instantiates by index from either the assigned array or
 * names loaded from Resources. Loads are cached per index in an array created on first use.
 * Indexes past the end return null.
 */
using UnityEngine;

[System.Serializable]
public class PrefabListFacade
{
	public GameObject[] prefabs;
	public string[] prefabNames;
	public bool isInstanceByName;
	private GameObject[] loadedPrefabs;
	
	public GameObject Instantiate (int index)
	{
		if (isInstanceByName) {
			// Only the upper bound is checked; a negative index throws.
			if (index >= prefabNames.Length)
				return null;
			if (loadedPrefabs == null) {
				// Sized from prefabNames on the first by-name call; later changes to that array's
				// length are not picked up.
				loadedPrefabs = new GameObject[prefabNames.Length];
			}
			if (loadedPrefabs [index] == null)
				loadedPrefabs [index] = Resources.Load (prefabNames [index]) as GameObject;
			return Object.Instantiate (loadedPrefabs [index]) as GameObject;
		} else {
			if (index >= prefabs.Length)
				return null;
			return Object.Instantiate (prefabs [index]) as GameObject;
		}
	}
}
