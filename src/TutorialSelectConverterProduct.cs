/// <summary>
/// Step that lifts the converter's first queue entry button and its count by 21 depth, keeps the
/// finger on that button, and finishes once the player's item package holds at least the given
/// count of the given item.
/// </summary>
public class TutorialSelectConverterProduct : Tutorial
{
    int itemID;
    int itemCount;
    UITutorialMessageEntry messageEntry;
    NewUIItemConverterEntry queueEntry;

    public TutorialSelectConverterProduct(string description, int itemID, int amount)
    {
        this.description = description;
        this.itemID = itemID;
        this.itemCount = amount;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        // Always the first queue entry, so the queue must hold at least one entry when Enter runs.
        queueEntry = MonoInstance<GameSceneController>.instance.uiConverter.uiQueueEntrys[0];
        queueEntry.imgBt.depth += 21;
        queueEntry.txtNum.depth += 21;
    }

    public override bool CheckComplete()
    {
        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(queueEntry.imgBt.transform.position));
        }
        return MonoInstance<World>.instance.itemPackage.GetItemCount(itemID) >= itemCount;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        // Takes back the 21 added in Enter.
        queueEntry.imgBt.depth -= 21;
        queueEntry.txtNum.depth -= 21;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
