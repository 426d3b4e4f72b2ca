/*
 * Asks the player to close the converter panel: the close image is raised 24 depth units and a
 * finger points at it until the playing panel's game object is active, after which OnComplete
 * restores the depth and hides the message and finger.
 */
using UnityEngine;

public class TutorialCloseOven : Tutorial {
    UITutorialMessageEntry messageEntry;

	public TutorialCloseOven (string description)
	{
        this.description = description;
	}

    public override void Enter() {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);

        // The +24 here is matched by -24 in OnComplete; changing one requires changing the other.
        MonoInstance<GameSceneController>.instance.uiConverter.imgClose.depth += 24; 
    }

    public override bool CheckComplete() {
        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active) {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiConverter.imgClose.transform.position));
        }
        // The converter itself is not checked; anything that reactivates the playing panel ends
        // the step.
        if (MonoInstance<GameSceneController>.instance.uiPlaying.gameObject.active) {
            return true;
        }
        return false;
    }

    public override void OnComplete() {
        messageEntry.ShowOver();
        MonoInstance<GameSceneController>.instance.uiConverter.imgClose.depth -= 24;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
