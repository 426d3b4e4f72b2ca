/// <summary>
/// Asks the player to dismount: Enter shows the mount button, activates the button mask, lifts the
/// summon, dismount and mount sprites by 21 depth and enables interaction. CheckComplete keeps a
/// finger on the mount button and ends when entityToBeTamed is no longer riding, and OnComplete
/// reverts each change and refreshes the panel.
/// </summary>
public class TutorialDismount : Tutorial {
    UITutorialMessageEntry messageEntry;
    /// <summary>
    /// Cached in Enter so OnComplete lowers the same sprite it raised; OnComplete therefore needs
    /// Enter to have run first.
    /// </summary>
    UISprite imgBtMount;

    public TutorialDismount(string description) {
        this.description = description;
    }

    public override void Enter() {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);

        MonoInstance<GameSceneController>.instance.uiPlaying.ShowMountButton();
        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = true;
        imgBtMount = MonoInstance<GameSceneController>.instance.uiPlaying.objBtMount.GetComponent<UISprite>();
        MonoInstance<GameSceneController>.instance.uiPlaying.imgSummon.depth += 21;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgDismount.depth += 21;
        imgBtMount.depth += 21;


    	MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
        // RefreshPanel runs after the button and depth changes, here and again at the end of
        // OnComplete.
        MonoInstance<GameSceneController>.instance.uiPlaying.RefreshPanel();
    }

    public override bool CheckComplete() {

        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active) {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(imgBtMount.transform.position));
        }


        // If the entity is not riding when the step starts, the first check completes it.
        if (!MonoInstance<TutorialManager>.instance.entityToBeTamed.isRiding) {
            return true;
        } else {
            return false;
        }
    }

    public override void OnComplete() {
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        messageEntry.ShowOver();
        MonoInstance<TutorialManager>.instance.HidePressFinger();
        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = false;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgSummon.depth -= 21;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgDismount.depth-= 21;
        imgBtMount.depth -= 21;
        MonoInstance<GameSceneController>.instance.uiPlaying.RefreshPanel();
    }
}
