/// <summary>
/// Step that guides the player to the mount tab of the package panel. It shows a message, turns on
/// the panel's button mask, and lifts the mount button and its title to fixed depths, keeping their
/// old depths in fields for OnComplete to restore. CheckComplete keeps the finger on the mount
/// button and finishes once the tab holder's current selection equals the tab index given to the
/// constructor.
/// </summary>
public class TutorialOpenMount : Tutorial
{
    private int tabIndex;
    private int originMountBtDepth;
    private int originMountTitleDepth;

    private UITutorialMessageEntry messageEntry;

    public TutorialOpenMount(string description, int tabIndex)
    {
        this.description = description;
        this.tabIndex = tabIndex;
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        NewUIPackage uiPackage = GameSceneController.instance.uiPackage;
        uiPackage.buttonMask.active = true;

        // Saved before being overwritten; OnComplete writes these back, so Enter must run first.
        originMountBtDepth = uiPackage.imgMount.depth;
        originMountTitleDepth = uiPackage.imgMountTitle.depth;
        uiPackage.imgMount.depth = 21;
        uiPackage.imgMountTitle.depth = 23;
        uiPackage.uiPanelPackage.RebuildAllDrawCalls();
    }

    public override bool CheckComplete()
    {
        if (!TutorialManager.instance.imgFinger.gameObject.active)
        {
            TutorialManager.instance.ShowPressFinger(TutorialManager.instance.trTutorialPanel.InverseTransformPoint(GameSceneController.instance.uiPackage.imgMount.transform.position));
        }
        return GameSceneController.instance.uiPackage.uiTabHolder.currentSelect == tabIndex;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        GameSceneController.instance.uiPackage.imgMount.depth = originMountBtDepth;
        GameSceneController.instance.uiPackage.imgMountTitle.depth = originMountTitleDepth;
        TutorialManager.instance.HidePressFinger();
    }
}
