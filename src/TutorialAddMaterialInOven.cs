/// <summary>
/// Guides the player to the converter's add control: Enter shows a centred message and lifts both
/// add sprites by 21 depth units, CheckComplete keeps a pointing finger on the add image and
/// finishes once TutorialManager reports the compound for craftID, and OnComplete closes the
/// message, lowers the sprites and hides the finger.
/// </summary>
public class TutorialAddMaterialInOven : Tutorial {
    int craftID;
    UITutorialMessageEntry messageEntry;

    public TutorialAddMaterialInOven(string description, int craftID) {
        this.description = description;
        this.craftID = craftID;
    }

    public override void Enter() {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);



        // The +21 here must match the -21 in OnComplete, or the two sprites keep a shifted depth
        // after this step ends.
        MonoInstance<GameSceneController>.instance.uiConverter.imgBtAdd.depth += 21;
        MonoInstance<GameSceneController>.instance.uiConverter.imgAdd.depth += 21;
    }

    public override bool CheckComplete() {

        // The finger is shown only when inactive, so later calls do not call ShowPressFinger again
        // while it is visible.
        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active) {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiConverter.imgAdd.transform.position));
        }

        if (MonoInstance<TutorialManager>.instance.CheckConverterCompound(craftID)) {
            return true;
        } else {
            return false;
        }
    }

    public override void OnComplete() {
        messageEntry.ShowOver();
        MonoInstance<GameSceneController>.instance.uiConverter.imgBtAdd.depth -= 21;
        MonoInstance<GameSceneController>.instance.uiConverter.imgAdd.depth -= 21;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
