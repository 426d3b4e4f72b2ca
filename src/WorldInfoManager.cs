using System;
using System.Collections.Generic;
using System.IO;

public class WorldInfoManager
{
	//The ids of the worlds that have a save, for the title menu's world list
	public static List<int> worldIDList = new List<int>();

	public static void Init()
	{
		worldIDList.Clear();
		foreach (string folder in Directory.GetDirectories(SaveHelper.savePathRoot))
		{
			int id;
			if (Int32.TryParse(Path.GetFileName(folder), out id))
			{
				worldIDList.Add(id);
			}
		}
		worldIDList.Sort();
	}
}
