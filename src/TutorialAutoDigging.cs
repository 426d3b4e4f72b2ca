/*
 * Demonstrates digging with simulated input while real input is locked. After the first touch or
 * click past 0.3 s, a finger hold animation plays at the centre and the mock input holds the
 * screen centre, so the dig proceeds without the player steering it. A press-wave effect appears
 * 0.3 s after the animation starts. The step ends when TutorialManager reports a block of the
 * target type, and OnComplete cancels the mock input and removes the visuals.
 */
using UnityEngine;

public class TutorialAutoDigging : Tutorial {
    BlockType targetBlockType;
    UITutorialMessageEntry messageEntry;
    float startTime;
    /// <summary>
    /// isAnimationStart and isPressAnimationStart are reset in Enter and gate the two one-time
    /// visual stages in CheckComplete.
    /// </summary>
    bool isAnimationStart;
    float animationStartTime;
    bool isPressAnimationStart;

    public TutorialAutoDigging(string description, BlockType blockType) {
        this.description = description;
        this.targetBlockType = blockType;
    }

    public override void Enter() {
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = false;
        isAnimationStart = false;
        isPressAnimationStart = false;

        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);

        MonoInstance<TutorialManager>.instance.ClearBlockList();
        startTime = MonoInstance<TimeManager>.instance.time;
    }

    public override bool CheckComplete() {

        // Input is ignored for 0.3 s after Enter: with startTime 10.0 nothing is shown before
        // 10.3. At exactly 0.3 s neither this check nor the one below passes, so that call only
        // tests the block.
        if (MonoInstance<TimeManager>.instance.time - startTime < 0.3f) {
            return false;
        }

        if (!isAnimationStart) {
            if (MonoInstance<TimeManager>.instance.time - startTime > 0.3f) {
                if (Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {
                    MonoInstance<TutorialManager>.instance.imgFinger.active = true;
                    MonoInstance<TutorialManager>.instance.imgFinger.transform.localPosition = Vector3.zero;
                    MonoInstance<TutorialManager>.instance.PlayAnimation("fingerHoldPress");
                    isAnimationStart = true;
                    animationStartTime = MonoInstance<TimeManager>.instance.time;
                    // The hold position is the screen centre; integer division truncates, so
                    // 1334x750 gives (667, 375).
                    MonoInstance<TutorialManager>.instance.mockInput.SetStayPosition(new Vector2(Screen.width / 2, Screen.height / 2));
                }
            }
        } else {

            if (!isPressAnimationStart) {
                if (MonoInstance<TimeManager>.instance.time - animationStartTime > 0.3f) {
                    // The press wave is placed at local (-6, -3, 0) relative to its parent.
                    MonoInstance<TutorialManager>.instance.objPressWave.transform.localPosition = new Vector3(-6f, -3f, 0f);
                    MonoInstance<TutorialManager>.instance.objPressWave.SetActiveRecursively(true);
                    isPressAnimationStart = true;
                }
            }

        }




        // Once past the 0.3 s gate, completion is tested on every call, even before the animation
        // stage has begun.
        if (MonoInstance<TutorialManager>.instance.CheckBlock(targetBlockType)) {
            return true;
        } else {
            return false;
        }
    }

    public override void OnComplete() {
        messageEntry.ShowOver();
        // The mock input is cancelled first so the held centre position stops; fullDropProbability
        // is cleared here although this class does not set it.
        MonoInstance<TutorialManager>.instance.mockInput.CancelInput();
        MonoInstance<TutorialManager>.instance.imgFinger.active = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = false;
        MonoInstance<TutorialManager>.instance.fullDropProbability = false;
        MonoInstance<TutorialManager>.instance.StopAnimation();
        MonoInstance<TutorialManager>.instance.objPressWave.SetActiveRecursively(false);

    }
}
