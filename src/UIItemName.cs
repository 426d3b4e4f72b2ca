/*
 * Shows a given text on a label, or hides the label without clearing its text.
 */
using UnityEngine;

public class UIItemName : MonoBehaviour
{
	public UILabel itemName;

	public void SetName(string name)
	{
		itemName.text = name;
		itemName.enabled = true;
	}

	public void Hide()
	{
		itemName.enabled = false;
	}
}
