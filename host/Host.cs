// The host: does what Unity's player does for Program. It sets the screen and the data folder,
// registers the scene builders, loads "loading" and runs the frames.
using System;
using System.IO;
using UnityEngine;

public class HostOptions
{
	public int worldID = 0;
	public bool isTutorial = false;
	public int mapSizeLevel = 0;
	public int frames = -1;	//-1: until Application.Quit
	public string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");

	public static HostOptions Parse(string[] args)
	{
		HostOptions options = new HostOptions();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--world": options.worldID = int.Parse(args[i + 1]); options.isTutorial = false; break;
				case "--tutorial": options.worldID = int.Parse(args[i + 1]); options.isTutorial = true; break;
				case "--map-size": options.mapSizeLevel = int.Parse(args[i + 1]); break;
				case "--frames": options.frames = int.Parse(args[i + 1]); break;
				case "--data": options.dataPath = args[i + 1]; break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		return options;
	}
}

public static class Host
{
	public const int SCREEN_WIDTH = 800;
	public const int SCREEN_HEIGHT = 480;

	public static HostOptions options;

	public static int Main(string[] args)
	{
		System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Start(HostOptions.Parse(args));
		int frames = Run(options.frames);
		Debug.Log("[host] stopped after " + frames + " frames in scene \"" + Application.loadedLevelName + "\"");
		return 0;
	}

	//Sets up the engine stand-in as the player would, and loads the first scene
	public static void Start(HostOptions hostOptions)
	{
		options = hostOptions;
		TitleMenu.hasChosen = false;
		EngineLoop.Reset();
		Screen.SetResolution(SCREEN_WIDTH, SCREEN_HEIGHT, true);
		Directory.CreateDirectory(options.dataPath);
		Application.persistentDataPath = options.dataPath;
		Scenes.Register();
		Application.LoadLevel("loading");
	}

	//Runs frames until Application.Quit, or for maxFrames frames when it is not negative
	public static int Run(int maxFrames)
	{
		int frames = 0;
		while (!EngineLoop.quitRequested && (maxFrames < 0 || frames < maxFrames))
		{
			EngineLoop.Step();
			frames++;
		}
		return frames;
	}
}
