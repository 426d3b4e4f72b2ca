/*
 * Decides when a full-screen ad may appear. The first two requests only stamp the time, and the
 * third shows an ad if one is ready. Later requests need 60 seconds of real time since the last
 * stamp unless forced. Showing an ad stops game time, and closing or resuming restarts the
 * cooldown clock.
 */
using UnityEngine;

public class AdDisplayManager
{
	private const float AD_COOL_TIME = 60;
	private float timeFlag;
	public bool isShowFullScreen;
	int count;
	
	public AdDisplayManager ()
	{
	}
	
	public void ShowFullScreenAd (bool force = false)
	{
		if (MonoInstance<World>.instance.isTutorial || isShowFullScreen) {
			return;
		}
		
		if (count == 0 || count == 1) {
			count ++;
			timeFlag = MonoInstance<TimeManager>.instance.realtime;
			return;
		}
		
		// Example: count 3, stamped at 100 and now 130, gives 30 < 60, so the call returns unless
		// forced; count 2 always gets through.
		if (MonoInstance<TimeManager>.instance.realtime - timeFlag < AD_COOL_TIME && count != 2 && !force)
			return;
		
		if (Platform.IsFullScreenReady()) {
			
			Platform.ShowFullScreen();
			MonoInstance<TimeManager>.instance.Stop();
			isShowFullScreen = true;
		}
		// Counts every request that gets this far, even when no ad was ready.
		count ++;
	}
	
	public void HideFullScreenAd ()
	{
		if (isShowFullScreen) {
			Platform.CloseFullScreen();
			ResumeFromFullScreenAd();
		}
	}
	
	public void ResumeFromFullScreenAd ()
	{
		if (isShowFullScreen) {
			timeFlag = MonoInstance<TimeManager>.instance.realtime;
			// Game time stays stopped while the pause panel is open.
			if (!MonoInstance<GameSceneController>.instance.uiPause.gameObject.active)
				MonoInstance<TimeManager>.instance.Resume ();
			isShowFullScreen = false;
		}
	}
	
	public void ForceResetTime ()
	{
		timeFlag = MonoInstance<TimeManager>.instance.realtime;
	}
}
