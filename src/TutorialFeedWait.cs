/*
 * Shows a centred message and waits for a touch or click, ignoring input during the first
 * DURATION_TIME seconds after Enter.
 */
using UnityEngine;

public class TutorialFeedWait : Tutorial {
    const float DURATION_TIME = 1.0f;
    UITutorialMessageEntry messageEntry;
    float startTime;

	public TutorialFeedWait ( string description)
	{
        this.description = description;
	}

	public override void Enter ()
	{
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        startTime = MonoInstance<TimeManager>.instance.time;
    }
   
    public override bool CheckComplete ()
	{
		// Entered at time 5.0, a click at 5.6 is ignored; from 6.0 on a touch or click completes
		// the step.
		if (MonoInstance<TimeManager>.instance.time - startTime < DURATION_TIME) {
			return false;
		}
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {
            return true;
        }
        return false;
	}

	public override void OnComplete ()
	{
        messageEntry.ShowOver();
	}

}
