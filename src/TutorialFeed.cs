/*
 * Asks the player to feed: Enter shows a centred message, hides the short package, cancels the
 * hand's item drop and enables interaction with digging off; the step completes on
 * TutorialManager's IsFeeded flag, and OnComplete disables interaction and closes the message.
 */
using UnityEngine;

public class TutorialFeed : Tutorial {
    UITutorialMessageEntry messageEntry;

	public TutorialFeed (string description)
	{	
        this.description = description;
	}

	public override void Enter ()
	{
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);

        MonoInstance<GameSceneController>.instance.uiPlaying.HideShortPackage();
        MonoInstance<World>.instance.handHolder.CancelDropItem();
    	MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
    	MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = false;
	}

	public override bool CheckComplete ()
	{
        return MonoInstance<TutorialManager>.instance.IsFeeded;
	}

	public override void OnComplete ()
	{
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        messageEntry.ShowOver();
	}
}
