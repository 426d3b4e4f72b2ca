/*
 * Static state shared by all scenes: which transition comes next, the chosen world, the settings
 * InitialSettings loads from PlayerPrefs, and the progress that GlobalDataFile reads and writes.
 */
using UnityEngine;

public class GlobalData
{
	public enum InterludeType
	{
		ToMainUI,
		ToGame
	}

	public static InterludeType interludeType = InterludeType.ToMainUI;
	public static bool firstOpenGame = true;

	//Chosen world
	public static int worldID = 0;
	public static bool isTutorial = false;
	public static int mapSizeLevel = 0;
	public static int seed = 0;

	//Settings
	public static bool soundSwitch = true;
	public static bool musicSwitch = true;
	public static int sensitivityLevel = 1;
	public static bool reverseYAxis = false;
	public static bool autoJump = true;
	public static bool showIndicator = true;

	//Global progress, kept by GlobalDataFile
	public static int coins = 0;
	public static int gems = 0;
	public static CompoundDrawing[] drawingArray = null;
	/// <summary>
	/// GlobalDataFile copies only as many mount flags as both the file and this array hold.
	/// </summary>
	public static bool[] mountUnlockArray = new bool[8];
	public static AchievementManager achievementManager = null;

	//Revive prices by player level, read by MoneyFileReader
	public static int[] reviveMoney = null;
	public static MoneyType[] reviveMoneyType = null;

	public static void InitialSettings()
	{
		// FirstOpen defaults to 1, so a new install counts as a first open.
		firstOpenGame = PlayerPrefs.GetInt("FirstOpen", 1) != 0;
		soundSwitch = PlayerPrefs.GetInt("SoundSwitch", 1) != 0;
		musicSwitch = PlayerPrefs.GetInt("MusicSwitch", 1) != 0;
		sensitivityLevel = PlayerPrefs.GetInt("Sensitivity", 1);
		reverseYAxis = PlayerPrefs.GetInt("ReverseYAxis", 0) != 0;
		autoJump = PlayerPrefs.GetInt("AutoJump", 1) != 0;
		showIndicator = PlayerPrefs.GetInt("ShowIndicator", 1) != 0;
	}

	//The same world seed and chunk always give the same generator seed
	public static int GenerateSeed(int chunkX, int chunkZ)
	{
		// XOR of the world seed with the chunk coordinates times two large constants; the products
		// wrap in the default unchecked context. Seed 0 at chunk (1, 0) gives 73856093, and chunk
		// (0, 0) gives the seed itself.
		return seed ^ (chunkX * 73856093) ^ (chunkZ * 19349663);
	}
}
