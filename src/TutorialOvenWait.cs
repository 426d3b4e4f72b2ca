/// <summary>
/// Step that shows a message and turns on the tutorial manager's update flag while it waits for the
/// manager's converter-finished flag; OnComplete turns the update flag back off.
/// </summary>
public class TutorialOvenWait : Tutorial
{
    UITutorialMessageEntry messageEntry;

    public TutorialOvenWait(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        // Cleared again in OnComplete, tying the flag to this step's span.
        MonoInstance<TutorialManager>.instance.EnableUpdate = true;
    }

    public override bool CheckComplete()
    {
        return MonoInstance<TutorialManager>.instance.IsConverterFinished;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        MonoInstance<TutorialManager>.instance.EnableUpdate = false;
    }
}
