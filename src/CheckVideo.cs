/*
 * Shows this object's children when Platform.IsVideoReady() matches flag, hides them otherwise,
 * each frame.
 */
using UnityEngine;

public class CheckVideo : MonoBehaviour
{
	public bool flag;

	void Start ()
    {
		// Applies visibility once at start so the children are correct before the first Update
		// runs.
		Update();
	}

	void Update ()
    {	
		if(flag)
        {
			NGUITools.SetActiveChildren(gameObject, Platform.IsVideoReady());
		}
        else
        {
			NGUITools.SetActiveChildren(gameObject, !Platform.IsVideoReady());
		}
	}
}
