using UnityEngine;

public class FPS : MonoBehaviour
{

	public float updateInterval = 0.5f;
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private UILabel label;
	
	private void Start ()
	{
		label = GetComponent<UILabel>();
		timeleft = updateInterval;
	}
	
	private void setFpsText (float fps)
	{
		label.text = "FPS:" + string.Format ("{0:F2}", fps);
	}
	
	private void Update ()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its rate scaled by timeScale, so frames of 0.02 s and 0.04 s average
		// 37.5.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0) {
			float fps = accum / frames;
			setFpsText (fps);
			// Under 20 shows red, and under 30 shows yellow.
			if (fps < 20) {
				label.color = Color.red;
			} else if (fps < 30) {
				label.color = Color.yellow;
			} else {
				label.color = Color.green;
			}
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
