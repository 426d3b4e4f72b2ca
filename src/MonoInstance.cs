/*
 * Singleton base: Awake keeps the first instance and only warns about later ones; OnDestroy clears
 * the field only for the stored one.
 */
using UnityEngine;

public class MonoInstance<T> : MonoBehaviour where T : MonoInstance<T>
{
	public static T instance;
	
	public void Awake ()
	{
		if (instance != null && instance != this) {
			Debug.LogWarning (instance.name + " instance should be singleton!");
			return ;
		}
		instance = this as T;
	}
	
	public void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
