/*
 * Checks that starting world 0 loads the text data tables, writes the saved data file and moves on
 * to the game level. It also checks that decimals in the data read the same under a comma-decimal
 * culture, and that a broken achievement row stops the start in the loading level.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class LoadingTests : GameRun
{
	[Fact]
	public void LoadingReadsTheDataAndGoesOnToTheInterlude()
	{
		StartWorld(new HostOptions { worldID = 0 });

		Assert.Equal("Your package is full.", GlobalStringManager.dict["error_package_full"]);
		Assert.NotNull(GlobalStringManager.tips.Current);
		Assert.Equal("SWORDSMITH", GlobalData.achievementManager.achievementArray[0].name);
		Assert.IsType<AchievementKill>(GlobalData.achievementManager.achievementArray[2]);
		Assert.Equal(MoneyType.Gem, GlobalData.drawingArray[2].moneyType);
		Assert.Equal(15, GlobalData.reviveMoney[1]);
		Assert.True(File.Exists(Path.Combine(dataPath, "GlobalData.dat")));
		Assert.Equal(GlobalData.InterludeType.ToGame, GlobalData.interludeType);
		Assert.False(GlobalData.firstOpenGame);
		// The default of 1 makes this fail unless the start wrote the key as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("FirstOpen", 1));
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Fact]
	public void TheDataFilesDecimalsReadTheSameWhereTheLocaleWritesACommaForThePoint()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			StartWorld(new HostOptions { worldID = 0 });
		}
		finally
		{
			// Restored in finally so the German culture cannot leak into later tests, even when
			// StartWorld throws; the asserts below read values already parsed under it.
			CultureInfo.CurrentCulture = culture;
		}

		Assert.Equal(0.5f, Block.dirt.blockProperty.blockHardness);
		Assert.Equal(1.1f, PlayerFileReader.damage[1]);
		Assert.Equal(0.01f, MonoInstance<World>.instance.tamedEntityManager.entitiesCanBeTamed[0].summoningFavorDec);
	}

	[Fact]
	public void ABadRowMakesTheReaderFailAndTheStartQuit()
	{
		File.AppendAllText(Path.Combine(CopyData(), "Achievement.txt"), "\nBroken,0,no id here");
		// Cleared first so the null checked below shows the reader never finished, rather than a
		// manager left over from an earlier run.
		GlobalData.achievementManager = null;

		Start(new HostOptions { worldID = 0 });
		Host.Run(-1);

		Assert.Null(GlobalData.achievementManager);
		Assert.True(EngineLoop.quitRequested);
		Assert.Equal("loading", Application.loadedLevelName);
	}
}
