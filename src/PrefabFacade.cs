/*
 * Serializable prefab reference that instantiates either the assigned prefab or one loaded from
 * Resources by prefabName. The loaded prefab is cached after the first load.
 */
using UnityEngine;

[System.Serializable]
public class PrefabFacade
{
	public GameObject prefab;
	public string prefabName;
	public bool isInstanceByName;
	private GameObject loadedPrefab;
	
	public GameObject Instantiate ()
	{
		if (isInstanceByName) {
			if (loadedPrefab == null) {
				// "as" gives null if the loaded asset is not a GameObject.
				loadedPrefab = Resources.Load(prefabName) as GameObject;
			}
			return Object.Instantiate (loadedPrefab) as GameObject;
		} else {
			return Object.Instantiate (prefab) as GameObject;
		}
	}
}
