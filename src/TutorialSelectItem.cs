/// <summary>
/// Step that shows a message and the short package bar, then finishes once the hand holder's
/// current item ID equals the item ID given to the constructor; it lifts no entry and shows no
/// finger.
/// </summary>
public class TutorialSelectItem : Tutorial
{
    public int itemID;
    UITutorialMessageEntry messageEntry;

    public TutorialSelectItem(string description, int itemID)
    {
        this.description = description;
        this.itemID = itemID;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        MonoInstance<GameSceneController>.instance.uiPlaying.ShowShortPackage();
    }

    public override bool CheckComplete()
    {
        return MonoInstance<World>.instance.handHolder.currentHoldItemId == itemID;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
    }
}
