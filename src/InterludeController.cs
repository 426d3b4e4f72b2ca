/*
 * Sizes the UI for an 800x480 design, then either loads the "game" scene asynchronously behind a
 * tips label and a progress bar that Update fills, or loads "main" directly. Both paths clear the
 * first-open flag in memory and in PlayerPrefs.
 */
using System.Collections;
using UnityEngine;

public class InterludeController : MonoBehaviour
{
	public UIRoot uiRoot;

	public UISlider progressBar;

	public UILabel txtTips;

	private AsyncOperation async;

	private void Start()
	{
		int width = 800;
		int height = 480;
		if (uiRoot != null)
		{
			if (Screen.height / (float)Screen.width > (float)height / width)
			{
				uiRoot.manualHeight = Mathf.RoundToInt((float)width / Screen.width * Screen.height);
			}
			else
			{
				uiRoot.manualHeight = height;
			}
		}
		if (GlobalData.interludeType == GlobalData.InterludeType.ToGame)
		{
			NGUITools.SetActive(progressBar.gameObject, true);
			txtTips.text = GlobalStringManager.tips.Next;
			StartCoroutine(LoadGameScene());
		}
		else
		{
			Application.LoadLevel("main");
		}
		GlobalData.firstOpenGame = false;
		PlayerPrefs.SetInt("FirstOpen", 0);
	}

	private void Update()
	{
		if (async != null)
		{
			// The 0.2 factor caps the bar at a fifth of its length; for example, progress 0.5
			// shows 0.1.
			progressBar.value = async.progress * 0.2f;
		}
	}

	private IEnumerator LoadGameScene()
	{
		async = Application.LoadLevelAsync("game");
		yield return async;
	}
}
