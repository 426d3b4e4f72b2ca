/// <summary>
/// Asks the player to close the package panel: a centred message of the chosen size is shown, the
/// close image is lifted 24 depth units and pointed at while the finger is inactive, the step
/// completes when the playing panel's object is active, and OnComplete reverts depth, message and
/// finger.
/// </summary>
public class TutorialClosePackage : Tutorial {
    UITutorialMessageEntry messageEntry;
    UIMessage.MessageSize size;

    /// <summary>
    /// size defaults to Small when the caller omits it.
    /// </summary>
    public TutorialClosePackage(string description, UIMessage.MessageSize size=UIMessage.MessageSize.Small) {
        this.description = description;
        this.size = size;
    }

    public override void Enter() {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, size, UIMessage.MessagePosition.Center);
        MonoInstance<GameSceneController>.instance.uiPackage.imgClose.depth += 24;
    }

    public override bool CheckComplete() {

        // The finger is shown only when inactive, so ShowPressFinger is not called again while it
        // is visible.
        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active) {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiPackage.imgClose.transform.position));
        }
        if (MonoInstance<GameSceneController>.instance.uiPlaying.gameObject.active) {
            return true;
        }
        return false;
    }

    public override void OnComplete() {
        messageEntry.ShowOver();
        MonoInstance<GameSceneController>.instance.uiPackage.imgClose.depth -= 24;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
