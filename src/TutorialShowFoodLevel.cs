/*
 * Points out the food bar. Enter sets the player's hunger to 8 and the food UI to the same 8, and
 * activates the button mask. It raises the food image, its back and its container by 24 depth
 * units, shows and refreshes the food display, and places the up arrow at the container.
 * CheckComplete waits one second, then completes on a touch or a left click. OnComplete reverses
 * the mask, the depth offsets and the arrow.
 */
using UnityEngine;

public class TutorialShowFoodLevel : Tutorial
{
    private const float DURATION_TIME = 1;
    UITutorialMessageEntry messageEntry;
    private float startTime;

    public TutorialShowFoodLevel()
    {
        this.description = GlobalStringManager.dict["tutorial_show_foodlevel"];
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        startTime = MonoInstance<TimeManager>.instance.time;

        // The controller and the status UI get the same value so the shown level matches the
        // hunger state from the start of the step.
        MonoInstance<World>.instance.player.hungerController.Reset(8, 0, 0);
        MonoInstance<World>.instance.player.uiPlayerStatus.SetFoodLevel(8);

        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = true;

        MonoInstance<GameSceneController>.instance.uiPlaying.imgFood.depth += 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgFoodBack.depth += 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgFoodContainer.depth += 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.ShowFood();
        MonoInstance<GameSceneController>.instance.uiPlaying.RefreshPanel();

        MonoInstance<TutorialManager>.instance.arrowUp.enabled = true;
        // The container's world position is converted into the tutorial panel's local space so the
        // arrow lands over the container on screen.
        MonoInstance<TutorialManager>.instance.arrowUp.transform.localPosition = MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiPlaying.imgFoodContainer.transform.position);
    }

    public override bool CheckComplete()
    {
        if (MonoInstance<TimeManager>.instance.time - startTime < DURATION_TIME)
        {
            return false;
        }

        // Input.touchCount is above zero on every frame a finger is down, whereas
        // GetMouseButtonDown is true only on the frame the button is pressed.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            return true;
        }

        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();

        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = false;

        MonoInstance<GameSceneController>.instance.uiPlaying.imgFood.depth -= 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgFoodBack.depth -= 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgFoodContainer.depth -= 24;

        MonoInstance<TutorialManager>.instance.arrowUp.enabled = false;
    }
}
