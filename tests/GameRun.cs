using System;
using System.IO;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

//Starts the game the way the host does, in a data folder of the test's own
public class GameRun : IDisposable
{
	public readonly string dataPath = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));

	public void Start(HostOptions options)
	{
		options.dataPath = dataPath;
		Host.Start(options);
	}

	//Starts the game and runs frames until the world has loaded
	public World StartWorld(HostOptions options)
	{
		Start(options);
		for (int frames = 0; !(World.instance != null && World.instance.isLoaded) && frames < 1000 && !EngineLoop.quitRequested; frames++)
		{
			Step();
		}
		return World.instance;
	}

	//Runs one frame; the world's background work (light and meshes) ends before the next, as it would at 30 frames a second
	public static void Step()
	{
		EngineLoop.Step();
		WaitForBackgroundWork();
	}

	static void WaitForBackgroundWork()
	{
		while (World.instance != null && World.instance.IsBackgroundThreadWorking)
		{
			Thread.Sleep(1);
		}
	}

	public static void Frames(int count)
	{
		for (int frames = 0; frames < count; frames++)
		{
			Step();
		}
	}

	//Runs frames until done() holds and every chunk that waits for its mesh has it, for at most maxFrames
	public static void RunUntil(Func<bool> done, int maxFrames = 3000)
	{
		for (int frames = 0; frames < maxFrames && !(done() && World.instance.map.chunksNeedToMesh.Count == 0); frames++)
		{
			Step();
		}
	}

	//Gives the game a copy of its data files, for a test to damage
	public string CopyData()
	{
		string data = Path.Combine(dataPath, "Resources");
		Directory.CreateDirectory(data);
		foreach (string file in Directory.GetFiles(Resources.dataFolder))
		{
			File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
		}
		Resources.dataFolder = data;
		return data;
	}

	public void Dispose()
	{
		WaitForBackgroundWork();
		EngineLoop.Reset();
		Resources.dataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		Directory.Delete(dataPath, true);
	}
}
