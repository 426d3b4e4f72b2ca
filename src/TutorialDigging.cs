/*
 * Lets the player dig a block of the target type by hand. Enter enables interaction and digging,
 * disables rotation, sets fullDropProbability, shows a message and starts the finger hold
 * animation at the centre. CheckComplete shows a press-wave effect once 0.3 s have passed and
 * finishes when TutorialManager reports the block, and OnComplete reverses those settings.
 */
using UnityEngine;

public class TutorialDigging : Tutorial {
    BlockType targetBlockType;
    UITutorialMessageEntry messageEntry;
    float animationStartTime;
    /// <summary>
    /// Not reset in Enter; it starts false only through the field default, so the wave appears only
    /// on the first run of this instance.
    /// </summary>
    bool isPressAnimationStart;

    public TutorialDigging(string description, BlockType blockType) {
        this.description = description;
        this.targetBlockType = blockType;
    }

    public override void Enter() {
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = false;
        MonoInstance<TutorialManager>.instance.fullDropProbability = true;

        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);

        MonoInstance<TutorialManager>.instance.ClearBlockList();
        MonoInstance<TutorialManager>.instance.imgFinger.active = true;
        MonoInstance<TutorialManager>.instance.imgFinger.transform.localPosition = Vector3.zero;
        MonoInstance<TutorialManager>.instance.PlayAnimation("fingerHoldPress");

        animationStartTime = MonoInstance<TimeManager>.instance.time;
    }

    public override bool CheckComplete() {

        if (!isPressAnimationStart) {
            if (MonoInstance<TimeManager>.instance.time - animationStartTime > 0.3f) {
                // The wave is placed at local (-6, -3, 0) relative to its parent.
                MonoInstance<TutorialManager>.instance.objPressWave.transform.localPosition = new Vector3(-6f, -3f, 0f);
                MonoInstance<TutorialManager>.instance.objPressWave.SetActiveRecursively(true);
                isPressAnimationStart = true;
            }
        }






        // Completion is tested on every call, independent of whether the wave has appeared yet.
        if (MonoInstance<TutorialManager>.instance.CheckBlock(targetBlockType)) {
            return true;
        } else {
            return false;
        }
    }

    public override void OnComplete() {
        messageEntry.ShowOver();
        // Rotation is not restored here, so it stays disabled after this step.
        MonoInstance<TutorialManager>.instance.imgFinger.active = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = false;
        MonoInstance<TutorialManager>.instance.fullDropProbability = false;
        MonoInstance<TutorialManager>.instance.StopAnimation();
        MonoInstance<TutorialManager>.instance.objPressWave.SetActiveRecursively(false);
    }
}
