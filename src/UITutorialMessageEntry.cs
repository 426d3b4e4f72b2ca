/*
 * A message box that sets its text and an optional icon, then activates itself; ShowOver
 * deactivates it again.
 */
using UnityEngine;

public class UITutorialMessageEntry : MonoBehaviour
{
	public UILabel txtMessage;
	public UISprite imgIcon;

	public void Show(string message, string iconSpriteName)
	{
		txtMessage.text = message;
		imgIcon.spriteName = iconSpriteName;
		// A null icon name hides the icon.
		imgIcon.enabled = iconSpriteName != null;
		NGUITools.SetActive(gameObject, true);
	}

	public void ShowOver()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
