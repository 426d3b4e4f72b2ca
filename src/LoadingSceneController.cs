/*
 * Startup scene: Awake loads settings and the achievement, money, item and string data, quitting
 * if any loader returns false. Start sizes the UI, initialises the save and world helpers, then
 * opens "main".
 */
using System;
using UnityEngine;

public class LoadingSceneController : MonoBehaviour
{
	public UIRoot uiRoot;

	private void Awake()
	{
		GlobalData.InitialSettings();
		Platform.PlatformInit();
		if (!AchievementFileReader.SetAchievementAttribute())
		{
			Application.Quit();
		}
		if (!MoneyFileReader.SetConsumableMoney())
		{
			Application.Quit();
		}
		if (!ItemFileReader.SetItemDrawing())
		{
			Application.Quit();
		}
		if (!GlobalStringManager.Initialize())
		{
			Application.Quit();
		}
	}

	private void Start()
	{
		int width = 800;
		int height = 480;
		if (uiRoot != null)
		{
			// Screens taller than 800x480 keep the width at 800: 1024x768 gives 0.75 > 0.6, so
			// manualHeight becomes 600.
			if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(height) / width)
			{
				uiRoot.manualHeight = Mathf.RoundToInt((float)width / Screen.width * Screen.height);
			}
			else
			{
				uiRoot.manualHeight = height;
			}
		}
		SaveHelper.Init();
		WorldInfoManager.Init();
		GlobalDataFile.Init();
		Application.LoadLevel("main");
	}
}
