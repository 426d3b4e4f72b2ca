/*
 * Displays any given text and waits for a tap. Enter shows it with the stored size and position
 * and records the time. CheckComplete ignores input for one second, then completes on a touch or a
 * left click. OnComplete hides the message.
 */
using UnityEngine;

public class TutorialShowMessage : Tutorial
{
    private const float DURATION_TIME = 1;
    UITutorialMessageEntry messageEntry;
    private UIMessage.MessageSize size;
    private UIMessage.MessagePosition position;
    private float startTime;

    /// <summary>
    /// The one-argument form defaults to a medium message at the top; the other form takes size and
    /// position explicitly.
    /// </summary>
    public TutorialShowMessage(string description)
    {
        this.description = description;
        this.size = UIMessage.MessageSize.Medium;
        this.position = UIMessage.MessagePosition.Top;
    }

    public TutorialShowMessage(string description, UIMessage.MessageSize size, UIMessage.MessagePosition position)
    {
        this.description = description;
        this.size = size;
        this.position = position;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, size, position);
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
