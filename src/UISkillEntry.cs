/*
 * Holds one skill's widgets: it shows the level as text, enables or disables the button, and shows
 * or hides a selection mark.
 */
using UnityEngine;

public class UISkillEntry : MonoBehaviour
{
	public UISkillButtonEvent buttonEvent;
	public UIButton button;
	public UILabel txtLevel;
	public UISprite imgSelected;

	public void SetLevel(int level)
	{
		txtLevel.text = level.ToString();
	}

	public void SetSelectable()
	{
		button.isEnabled = true;
	}

	public void SetUnselectable()
	{
		button.isEnabled = false;
	}

	public void SetSelected()
	{
		imgSelected.enabled = true;
	}

	public void SetUnselected()
	{
		imgSelected.enabled = false;
	}
}
