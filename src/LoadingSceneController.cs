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
		int num = 800;
		int num2 = 480;
		if (uiRoot != null)
		{
			if (Convert.ToSingle(Screen.height) / (float)Screen.width > Convert.ToSingle(num2) / (float)num)
			{
				uiRoot.manualHeight = Mathf.RoundToInt((float)num / (float)Screen.width * (float)Screen.height);
			}
			else
			{
				uiRoot.manualHeight = num2;
			}
		}
		SaveHelper.Init();
		WorldInfoManager.Init();
		GlobalDataFile.Init();
		Application.LoadLevel("main");
	}
}
