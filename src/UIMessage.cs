/*
 * Shows two kinds of UI text: a message box chosen by size, and a short notice that plays a fade
 * tween. A message box is moved to the local position of the chosen anchor, filled in and returned
 * to the caller, which can end it with ShowOver. A notice sets its text, its colour and a
 * completed mark, then restarts its tween. Error notices also play an error sound.
 */
using UnityEngine;

public class UIMessage : MonoBehaviour
{
	public enum MessagePosition
	{
		Top,
		Center
	}

	public enum MessageSize
	{
		Small,
		Medium
	}

	// One entry for each MessageSize, placed at one of positions (one for each MessagePosition).
	public UITutorialMessageEntry[] messageEntrys;
	public Transform[] positions;

	// The short notice that fades out: errors and mission news.
	public UILabel txtNotice;
	public UISprite imgCompleted;
	public TweenAlpha noticeTweener;
	public Color errorColor = Color.red;
	public Color noticeColor = Color.white;

	public UITutorialMessageEntry ShowMessage(string message, MessageSize size, MessagePosition position)
	{
		// The enum value is the array index: Small picks entry 0 and Medium entry 1, so
		// messageEntrys must be ordered like MessageSize.
		return ShowEntry(messageEntrys[(int)size], message, null, position);
	}

	public UITutorialMessageEntry ShowMessage(string message, string iconSpriteName, MessagePosition position)
	{
		// Messages with an icon always use the Medium entry.
		return ShowEntry(messageEntrys[(int)MessageSize.Medium], message, iconSpriteName, position);
	}

	private UITutorialMessageEntry ShowEntry(UITutorialMessageEntry entry, string message, string iconSpriteName, MessagePosition position)
	{
		entry.transform.localPosition = positions[(int)position].localPosition;
		entry.Show(message, iconSpriteName);
		return entry;
	}

	public void ShowMessage(string message, bool isCompleted)
	{
		ShowNotice(message, noticeColor, isCompleted);
	}

	public void ShowErrorMessage(string message)
	{
		MonoInstance<AudioManager>.instance.PlayButtonError();
		ShowNotice(message, errorColor, false);
	}

	private void ShowNotice(string message, Color color, bool isCompleted)
	{
		txtNotice.text = message;
		txtNotice.color = color;
		imgCompleted.enabled = isCompleted;
		NGUITools.SetActive(noticeTweener.gameObject, true);
		// The reset comes first so that a notice shown while the last one is still fading starts
		// again from the tween's start value.
		noticeTweener.ResetToBeginning();
		noticeTweener.PlayForward();
	}
}
