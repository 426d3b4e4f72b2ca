using System;
using System.IO;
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

	public void Dispose()
	{
		EngineLoop.Reset();
		Resources.dataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		Directory.Delete(dataPath, true);
	}
}
