/*
 * Activates its own object through NGUITools when Show is called.
 */
using UnityEngine;

public class UIJoyStick : MonoBehaviour
{
	public void Show()
	{
		NGUITools.SetActive(gameObject, true);
	}
}
