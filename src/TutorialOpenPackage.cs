/// <summary>
/// Step that shows a message at the top, opens the short package bar with its package button
/// visible, and keeps the finger on that button until the package panel's game object is active.
/// </summary>
public class TutorialOpenPackage : Tutorial
{
    private UITutorialMessageEntry messageEntry;

    public TutorialOpenPackage(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);
        GameSceneController.instance.uiPlaying.ShowShortPackage();
        GameSceneController.instance.uiPlaying.imgPackage.gameObject.active = true;
    }

    public override bool CheckComplete()
    {
        if (!TutorialManager.instance.imgFinger.gameObject.active)
        {
            // The button's world position is mapped into the tutorial panel's local space so the
            // finger lands over it.
            TutorialManager.instance.ShowPressFinger(TutorialManager.instance.trTutorialPanel.InverseTransformPoint(GameSceneController.instance.uiPlaying.imgPackage.gameObject.transform.position));
        }
        return GameSceneController.instance.uiPackage.gameObject.active;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        TutorialManager.instance.HidePressFinger();
    }
}
