/// <summary>
/// Asks the player to eat: Enter shows a centred message, hides the short package, cancels the
/// hand's item drop, enables interaction and digging and sets forbidFurnance; the step completes
/// when TutorialManager's IsEated is true, and OnComplete disables interaction and digging.
/// </summary>
public class TutorialEat : Tutorial {
    UITutorialMessageEntry messageEntry;

    public TutorialEat(string description,int foodID) {
        this.description = description;
    }

    public override void Enter() {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);


        MonoInstance<GameSceneController>.instance.uiPlaying.HideShortPackage();
        MonoInstance<World>.instance.handHolder.CancelDropItem();
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = true;
        // forbidFurnance is not cleared in OnComplete.
        MonoInstance<TutorialManager>.instance.forbidFurnance = true;
    }

    public override bool CheckComplete() {
        return MonoInstance<TutorialManager>.instance.IsEated;
    }

    public override void OnComplete() {
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = false;
        messageEntry.ShowOver();
    }
}
