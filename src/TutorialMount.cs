/// <summary>
/// One tutorial step asking the player to ride the entity to be tamed. Enter shows a centred
/// message, hides the short package, cancels any held drop and allows interaction. The step
/// completes once that entity reports isRiding, after which interaction is turned off, the message
/// is closed and the entity resumes its action.
/// </summary>
public class TutorialMount : Tutorial
{
    private UITutorialMessageEntry messageEntry;
    
    public TutorialMount(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
         messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
         GameSceneController.instance.uiPlaying.HideShortPackage();
         World.instance.handHolder.CancelDropItem();
         TutorialManager.instance.inputHandler.isInteractable = true;
    }

    public override bool CheckComplete()
    {
        return TutorialManager.instance.entityToBeTamed.isRiding;
    }

    public override void OnComplete()
    {
        TutorialManager.instance.inputHandler.isInteractable = false;
        messageEntry.ShowOver();
        TutorialManager.instance.entityToBeTamed.ResumeAction();
    }
}
