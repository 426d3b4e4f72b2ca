/// <summary>
/// Step that shows a centred message and raises the portal state image's depth by 24 so it draws
/// over lower-depth widgets, then keeps the finger on that image until the portal panel reports the
/// portal as activated.
/// </summary>
public class TutorialActivePortal : Tutorial
{
    private UITutorialMessageEntry messageEntry;

    public TutorialActivePortal(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        GameSceneController.instance.uiPortal.imgPortalState.depth += 24;
    }

    public override bool CheckComplete()
    {
        if (!TutorialManager.instance.imgFinger.gameObject.active)
        {
            // The finger is shown only while hidden, so repeated checks do not restart it; the
            // image's world position is mapped into the tutorial panel's local space.
            TutorialManager.instance.ShowPressFinger(TutorialManager.instance.trTutorialPanel.InverseTransformPoint(GameSceneController.instance.uiPortal.imgPortalState.transform.position));
        }
        return GameSceneController.instance.uiPortal.IsActived();
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        // Takes back exactly the 24 added in Enter, so Enter and OnComplete must run in pairs or
        // the depth drifts.
        GameSceneController.instance.uiPortal.imgPortalState.depth -= 24;
        TutorialManager.instance.HidePressFinger();
    }
}
