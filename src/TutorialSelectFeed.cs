/// <summary>
/// Step that lifts the package entry for one feed in the mount tab, keeps the finger on it, and
/// waits for the tutorial manager's feed flag, which Enter clears first so an earlier success
/// cannot end the step at once. OnComplete restores the entry's depth and hides the mount tab's
/// feed dialog.
/// </summary>
public class TutorialSelectFeed : Tutorial
{
    int feedID;
    UITutorialMessageEntry messageEntry;
    NewUIItemPackageEntry feedEntry;

    public TutorialSelectFeed(string description, int feedID)
    {
        this.description = description;
        this.feedID = feedID;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        MonoInstance<TutorialManager>.instance.IsFeedOK = false;
        feedEntry = MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.GetFeedEntry(feedID);
        // A missing feed entry skips the highlight and finger; the flag alone decides completion.
        if (feedEntry != null)
        {
            feedEntry.SetDepthUp();
        }
    }

    public override bool CheckComplete()
    {
        if (feedEntry != null && !MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(feedEntry.transform.position));
        }
        return MonoInstance<TutorialManager>.instance.IsFeedOK;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        if (feedEntry != null)
        {
            feedEntry.ResetDepth();
        }
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.HideDialogFeed();
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
