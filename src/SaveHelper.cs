using System.IO;
using UnityEngine;

public class SaveHelper
{
	public static string savePathRoot;
	public static string tutorialSavePathRoot;

	public static void Init()
	{
		savePathRoot = Application.persistentDataPath + "/World/";
		tutorialSavePathRoot = Application.persistentDataPath + "/";
		Directory.CreateDirectory(savePathRoot);
	}
}
