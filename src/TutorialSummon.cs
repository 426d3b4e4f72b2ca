/*
 * Teaches summoning with the mount button. Enter shows a message, reveals the mount button and
 * activates the button mask. It raises the summon, dismount and mount-button sprites by 21 and
 * clears TutorialManager.IsSummoned. CheckComplete points the finger at the mount button and
 * returns IsSummoned. OnComplete disables interaction, hides the message and finger, clears the
 * mask and lowers the sprites again.
 */
using UnityEngine;

public class TutorialSummon : Tutorial
{
    UITutorialMessageEntry messageEntry;
    UISprite imgBtMount;

    public TutorialSummon(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        MonoInstance<GameSceneController>.instance.uiPlaying.ShowMountButton();
        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = true;

        imgBtMount = MonoInstance<GameSceneController>.instance.uiPlaying.objBtMount.GetComponent<UISprite>();
        MonoInstance<GameSceneController>.instance.uiPlaying.imgSummon.depth += 21;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgDismount.depth += 21;
        imgBtMount.depth += 21;
        MonoInstance<GameSceneController>.instance.uiPlaying.RefreshPanel();

        // Clearing the flag here means only a summon made after this step starts can complete it.
        MonoInstance<TutorialManager>.instance.IsSummoned = false;
    }

    public override bool CheckComplete()
    {
        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(imgBtMount.transform.position));
        }

        // IsSummoned is not set in this class, so the step ends when another part of the game sets
        // it.
        return MonoInstance<TutorialManager>.instance.IsSummoned;
    }

    public override void OnComplete()
    {
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        messageEntry.ShowOver();
        MonoInstance<TutorialManager>.instance.HidePressFinger();

        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = false;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgSummon.depth -= 21;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgDismount.depth -= 21;
        // Each subtraction matches an addition in Enter, and RefreshPanel follows as it does
        // there.
        imgBtMount.depth -= 21;
        MonoInstance<GameSceneController>.instance.uiPlaying.RefreshPanel();
    }
}
