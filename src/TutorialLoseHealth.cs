/*
 * Tutorial step that shows a centered message, turns on the button mask and raises the three
 * health images by 24 depth while it runs. CheckComplete waits at least one second and then
 * finishes on any touch or left click. OnComplete hides the message and undoes the mask and depth
 * changes.
 */
using UnityEngine;

public class TutorialLoseHealth : Tutorial {

	const float DURATION_TIME = 1f;

	UITutorialMessageEntry messageEntry;

	float startTime;
	
	public TutorialLoseHealth() {

		description = GlobalStringManager.dict["tutorial_lose_health"];
	}
	
	public override void Enter() {
		
		messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);

		startTime = MonoInstance<TimeManager>.instance.time;

		MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = true;
		// OnComplete subtracts the same 24 from each image, so the two amounts must change
		// together.
		MonoInstance<GameSceneController>.instance.uiPlaying.imgHealth.depth += 24;
		MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthBack.depth += 24;
		MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthContainer.depth += 24;
		MonoInstance<GameSceneController>.instance.uiPlaying.ShowHealth();
		MonoInstance<GameSceneController>.instance.uiPlaying.RefreshPanel();		
	}

	public override bool CheckComplete() {

		// Example: with startTime 10.0, a click at 10.6 is ignored. From 11.0 on, the difference
		// is no longer below 1, so input is checked.
		if (MonoInstance<TimeManager>.instance.time - startTime < DURATION_TIME) {

			return false;
		}

		
		if (Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {

			return true;
		}

		return false;
	}

	public override void OnComplete() {

		messageEntry.ShowOver();

		MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = false;
		MonoInstance<GameSceneController>.instance.uiPlaying.imgHealth.depth -= 24;
		MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthBack.depth -= 24;
		MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthContainer.depth -= 24;
	}
}
