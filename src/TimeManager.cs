using UnityEngine;

// The game clock: it stands still while the game is stopped (pause menu, full-screen ad, tutorial message).
public class TimeManager : MonoInstance<TimeManager>
{
	public float lastTime;

	private float sceneStartTime;

	public float time
	{
		get
		{
			return Time.time;
		}
	}

	public float realtime
	{
		get
		{
			return Time.realtimeSinceStartup;
		}
	}

	// game time since the world finished loading
	public float sceneTime
	{
		get
		{
			return time - sceneStartTime;
		}
	}

	public void UpdateTime()
	{
		lastTime = time;
	}

	public void SetSceneTime()
	{
		sceneStartTime = time;
	}

	public void Stop()
	{
		Time.timeScale = 0f;
	}

	public void Resume()
	{
		Time.timeScale = 1f;
	}
}
