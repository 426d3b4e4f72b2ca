/*
 * Scales on start against a 480 baseline: y always scales by manualHeight/480. At heights of 480
 * or less, x also scales by the screen aspect relative to 800x480.
 */
using UnityEngine;

public class AutoSize : MonoBehaviour
{
	public UIRoot uiRoot;
	
	private void Start ()
	{
		if (uiRoot.manualHeight > 480) {
			transform.localScale = new Vector3 (transform.localScale.x, transform.localScale.y * uiRoot.manualHeight / 480, 1);
		} else {
			transform.localScale = new Vector3 (transform.localScale.x * Screen.width / 800 * 480 / Screen.height, transform.localScale.y * uiRoot.manualHeight / 480, 1);
		}
	}
}
