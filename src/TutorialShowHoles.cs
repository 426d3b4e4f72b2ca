/*
 * Shows the holes message at the top in medium size and waits. CheckComplete returns false for one
 * second after Enter, then true on the first frame with a touch or a left-button press. OnComplete
 * hides the message, and nothing else in the game is changed.
 */
using UnityEngine;

public class TutorialShowHoles : Tutorial
{
    private const float DURATION_TIME = 1;
    UITutorialMessageEntry messageEntry;
    private float startTime;

    public TutorialShowHoles()
    {
        this.description = GlobalStringManager.dict["tutorial_show_holes"];
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);
        startTime = MonoInstance<TimeManager>.instance.time;

    }

    public override bool CheckComplete()
    {
        if (MonoInstance<TimeManager>.instance.time - startTime < DURATION_TIME)
        {
            return false;
        }

        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            return true;
        }

        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
    }
}
