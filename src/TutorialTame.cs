/// <summary>
/// Waits for the creature in TutorialManager.entityToBeTamed to become tamed. Enter shows a
/// message, hides the short package, cancels any item drop in hand and enables interaction.
/// OnComplete disables interaction again and hides the message. The creature must already be
/// stored, as TutorialShowMount does, because CheckComplete reads it directly.
/// </summary>
public class TutorialTame : Tutorial
{
    UITutorialMessageEntry messageEntry;

    public TutorialTame(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        MonoInstance<GameSceneController>.instance.uiPlaying.HideShortPackage();
        MonoInstance<World>.instance.handHolder.CancelDropItem();
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
    }

    public override bool CheckComplete()
    {
        return MonoInstance<TutorialManager>.instance.entityToBeTamed.isTamed;
    }

    public override void OnComplete()
    {
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        messageEntry.ShowOver();

    }
}
