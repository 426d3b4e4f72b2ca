/// <summary>
/// Step that lifts one craft entry, keeps the finger on its button, and finishes once the tutorial
/// manager reports that craft ID as compounded. Subclasses choose where the entry is looked up by
/// overriding GetCraftEntry; a missing entry only skips the highlight and the finger, not the
/// completion test.
/// </summary>
public class TutorialSelectCraft : Tutorial
{
    protected int craftID;
    UITutorialMessageEntry messageEntry;
    NewUIItemCraftEntry craftEntry;

    public TutorialSelectCraft(string description, int craftID)
    {
        this.description = description;
        this.craftID = craftID;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        craftEntry = GetCraftEntry();
        if (craftEntry != null)
        {
            craftEntry.SetDepthUp();
        }
    }

    /// <summary>
    /// By default the entry comes from the package panel's crafting tab.
    /// </summary>
    protected virtual NewUIItemCraftEntry GetCraftEntry()
    {
        return MonoInstance<GameSceneController>.instance.uiPackage.uiTabCrafting.GetCraftEntry(craftID);
    }

    public override bool CheckComplete()
    {
        if (craftEntry != null && !MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(craftEntry.imgBt.transform.position));
        }
        // Completion does not depend on the entry being found.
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
