using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

//Starts the game the way the host does, in a data folder of the test's own
public class GameRun : IDisposable
{
	/// <summary>
	/// A fresh Guid gives every test its own folder, so saves from one test are never read by the
	/// next; Dispose deletes it.
	/// </summary>
	public readonly string dataPath = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));

	public void Start(HostOptions options)
	{
		// Set before Host.Start, so everything the host writes lands in this folder.
		options.dataPath = dataPath;
		Host.Start(options);
	}

	protected World world;
	protected EntityPlayer player;
	protected Vector3i o;

	//A two-layer 7 x 7 stone floor high in the air beside the spawn (the air cleared above), its top at y 113; the player stands on its
	//middle block o, looking north (z+) and pitch degrees down
	protected void Site(float pitch)
	{
		world = StartWorld(new HostOptions { worldID = 0 });
		player = world.player;
		Frames(30);
		Vector3i c = world.centerAxis;
		// Adding centerAxis turns the player's local position into world block coordinates;
		// Transport below subtracts it again.
		o = new Vector3i(MathHelper.FastFloor(player.pos.x) + c.x + 20, 112, MathHelper.FastFloor(player.pos.z) + c.z);
		for (int i = 0; i < 49 * 6; i++)
		{
			// i runs from 0 to 293 over six 7 x 7 layers: i % 7 is the x column, i / 7 % 7 the z
			// row and i / 49 the layer, from y 111 to 116. The first 98 (y 111 and 112) are stone
			// and the rest air; i = 50 is stone at (o.x - 2, 112, o.z - 3).
			world.map.SetBlockType(o.x - 3 + i % 7, 111 + i / 49, o.z - 3 + i / 7 % 7, i < 98 ? BlockType.Stone : BlockType.Air);
		}
		player.Transport(new Vector3(o.x - c.x + 0.5f, 113f, o.z - c.z + 0.5f));
		MonoInstance<CameraController>.instance.cameraHolder.eulerAngles = new Vector3(pitch, 0f, 0f);
		Frames(10);
	}

	//A stone floor at y 112 reaching half blocks around the player, the air cleared above, with the player on it; returns
	//the block two ahead of his eyes
	protected Vector3i Floor(int half)
	{
		Vector3i c = world.centerAxis, at = new Vector3i(MathHelper.FastFloor(world.player.pos.x) + c.x, 112, MathHelper.FastFloor(world.player.pos.z) + c.z);
		// A half of 3 gives a side of 7 and an area of 49: one stone layer at y 112 and four air
		// layers above it.
		int side = 2 * half + 1, area = side * side;
		for (int i = 0; i < area * 5; i++)
		{
			world.map.SetBlockType(at.x - half + i % side, at.y + i / area, at.z - half + i / side % side, i < area ? BlockType.Stone : BlockType.Air);
		}
		world.player.Transport(new Vector3(at.x - c.x + 0.5f, at.y + 1, at.z - c.z + 0.5f));
		Frames(30);
		Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));
		Vector3 p = ray.origin + ray.direction * 2f;
		// The ray is in local coordinates, so centerAxis is added back on every axis.
		return new Vector3i(MathHelper.FastFloor(p.x) + c.x, MathHelper.FastFloor(p.y) + c.y, MathHelper.FastFloor(p.z) + c.z);
	}

	//The animals and monsters that AnimalCreator has handed out
	protected static EntityLiving[] Living => AnimalCreator.instance.usingEntityTable.SelectMany(list => list).ToArray();

	protected static void Touch(int finger, float x, float y, TouchPhase phase)
	{
		Input.SetTouches(new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase });
		Step();
	}

	//Starts the game and runs frames until the world has loaded
	public World StartWorld(HostOptions options)
	{
		Start(options);
		// Gives up after 1000 frames or once a quit is requested, so a failed start returns a
		// World that is null or not loaded instead of hanging.
		for (int frames = 0; !(World.instance != null && World.instance.isLoaded) && frames < 1000 && !EngineLoop.quitRequested; frames++)
		{
			Step();
		}
		return World.instance;
	}

	//Starts tutorial n as the host does, and runs frames until its first step has begun
	protected TutorialManager StartTutorial(int n)
	{
		world = StartWorld(new HostOptions { worldID = n, isTutorial = true });
		player = world.player;
		RunUntil(() => StepIndex >= 0, 300);
		return TutorialManager.instance;
	}

	//The index of the tutorial's step that runs now
	protected static int StepIndex => (int)typeof(TutorialManager).GetField("currentTutorialIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(TutorialManager.instance);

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
		// done() is checked first; once it holds, World.instance must exist or reading its map
		// throws.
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
		// Later reads come from the copy; Dispose points dataFolder back at the build's Resources
		// folder.
		Resources.dataFolder = data;
		return data;
	}

	public void Dispose()
	{
		// Background work is let finish before the engine is reset and the folder deleted.
		WaitForBackgroundWork();
		EngineLoop.Reset();
		Resources.dataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		Directory.Delete(dataPath, true);
	}
}
