public class TutorialOpenPortal : Tutorial
{
    private UITutorialMessageEntry messageEntry;
    
    public TutorialOpenPortal(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        TutorialManager.instance.inputHandler.isInteractable = true;
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);
        TutorialManager.instance.imgFinger.active = true;
        TutorialManager.instance.imgFinger.transform.localPosition = UnityEngine.Vector3.zero;
        TutorialManager.instance.PlayAnimation("fingerPress");
    }

    public override bool CheckComplete()
    {
        if (GameSceneController.instance.uiPortal.gameObject.active)
        {
            return true;
        }
        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        TutorialManager.instance.imgFinger.active = false;
        TutorialManager.instance.inputHandler.isInteractable = false;
        TutorialManager.instance.StopAnimation();
    }
}
