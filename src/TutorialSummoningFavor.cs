/*
 * Explains summoning favour. Enter shows a message, records the time, raises the three favour
 * backgrounds and the favorability widget by 21 depth units, and places the right arrow at the
 * second background. CheckComplete holds for one second, then completes on a touch or a left
 * click. OnComplete hides the message and the arrow.
 */
using UnityEngine;

public class TutorialSummoningFavor : Tutorial
{
    private const float DURATION_TIME = 1;
    UITutorialMessageEntry messageEntry;
    private float startTime;

    public TutorialSummoningFavor(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        startTime = MonoInstance<TimeManager>.instance.time;

        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.imgFavorBack0.depth += 21;
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.imgFavorBack1.depth += 21;
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.imgFavorBack2.depth += 21;
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.uiSummoningFavorability.depth += 21;

        MonoInstance<TutorialManager>.instance.arrowRight.enabled = true;
        MonoInstance<TutorialManager>.instance.arrowRight.transform.localPosition = MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.imgFavorBack1.transform.position);
    }

    public override bool CheckComplete()
    {
        // If the step is entered at time 20.0, input is read from 21.0 on, and a touch still held
        // at that moment completes the step at once.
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
        MonoInstance<TutorialManager>.instance.arrowRight.enabled = false;
    }
}
