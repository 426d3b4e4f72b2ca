public class TutorialSelectInOven : Tutorial
{
    int craftID;
    UITutorialMessageEntry messageEntry;
    NewUIItemCraftEntry craftEntry;

    public TutorialSelectInOven(string description, int craftID)
    {
        this.description = description;
        this.craftID = craftID;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        craftEntry = MonoInstance<GameSceneController>.instance.uiConverter.GetCraftEntry(craftID);
        if (craftEntry != null)
        {
            craftEntry.SetDepthUp();
        }
    }

    public override bool CheckComplete()
    {
        if (craftEntry != null && !MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(craftEntry.imgBt.transform.position));
        }
        return MonoInstance<TutorialManager>.instance.CheckCompound(craftID);
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        if (craftEntry != null)
        {
            craftEntry.ResetDepth();
        }
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
