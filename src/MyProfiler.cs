/*
 * Static stopwatch on real time. Start clears earlier steps and stamps a start time, and Step adds
 * a timestamp. EndAndLog returns the seconds since Start and forms per-step intervals. The state
 * is static, so all callers share one timeline.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyProfiler
{
	private static float timeStart;
	
	static List<float> stepTimeList = new List<float>();
	
	public static void Start ()
	{
		timeStart = Time.realtimeSinceStartup;
		stepTimeList.Clear();
	}
	
	public static void Step ()
	{
		stepTimeList.Add (Time.realtimeSinceStartup);
	}
	
	public static float EndAndLog (string name)
	{
		float period = Time.realtimeSinceStartup - timeStart;

		// With no steps only the total is returned.
		if (stepTimeList.Count < 1) {
			return period;
		}
		
		float[] timeList = new float[stepTimeList.Count];
		// The first interval runs from Start, and each later one from the previous step.
		timeList [0] = stepTimeList [0] - timeStart;
		
		for (int i = 1; i < timeList.Length; i++) {
			timeList [i] = stepTimeList [i] - stepTimeList [i - 1];
		}
		
		string resultString = string.Empty;
		for (int i = 0; i < timeList.Length; i++) {
			resultString += timeList [i] + ",";
		}
		
		return period;
	}
}
