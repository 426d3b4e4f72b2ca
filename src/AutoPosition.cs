/*
 * On start, zeroes local x and scales local y by manualHeight/480, so a height of 960 doubles y.
 */
using UnityEngine;

public class AutoPosition : MonoBehaviour
{
	public UIRoot uiRoot;
	
	private void Start ()
	{
		float factor = uiRoot.manualHeight / 480.0f;
		transform.localPosition = new Vector3 (0, transform.localPosition.y * factor, transform.localPosition.z);
	}
}
