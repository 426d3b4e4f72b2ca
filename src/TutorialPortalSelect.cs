/// <summary>
/// Step that lifts the portal panel's first entry, keeps the finger on it, and finishes once the
/// panel's current selection is 0.
/// </summary>
public class TutorialPortalSelect : Tutorial
{
    private UITutorialMessageEntry messageEntry;
    private UIPortalEntry portalEntry;

    public TutorialPortalSelect(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        // Kept in a field so CheckComplete and OnComplete act on the same entry.
        portalEntry = GameSceneController.instance.uiPortal.GetFirstPortalEntry();
        portalEntry.SetDepthUp();
    }

    public override bool CheckComplete()
    {
        if (!TutorialManager.instance.imgFinger.gameObject.active)
        {
            TutorialManager.instance.ShowPressFinger(TutorialManager.instance.trTutorialPanel.InverseTransformPoint(portalEntry.transform.position));
        }
        return GameSceneController.instance.uiPortal.CurrentSelected() == 0;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        // Undoes SetDepthUp from Enter; the panel's draw calls are rebuilt so the restored depth
        // takes effect.
        portalEntry.ResetDepth();
        GameSceneController.instance.uiPortal.uiPanel.RebuildAllDrawCalls();
        TutorialManager.instance.HidePressFinger();
    }
}
