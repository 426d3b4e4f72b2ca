/*
 * Points out the health bar. Enter restores the player, shows a small centred message and
 * activates the button mask. It raises the health image, back and container by 24 depth units,
 * shows and refreshes the health display, and puts the up arrow on the container. CheckComplete
 * ignores input for the first second, then completes on a touch or a left click. OnComplete clears
 * the mask, lowers the three sprites by 24 and hides the arrow.
 */
using UnityEngine;

public class TutorialShowHealth : Tutorial
{
    private const float DURATION_TIME = 1;
    UITutorialMessageEntry messageEntry;
    private float startTime;

    public TutorialShowHealth()
    {
        this.description = GlobalStringManager.dict["tutorial_show_health"];
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        startTime = MonoInstance<TimeManager>.instance.time;

        MonoInstance<World>.instance.player.OnRecoveryAll();

        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = true;

        // The 24 added to each of the three sprites is taken off again in OnComplete; a sprite at
        // depth 3 sits at 27 during the step.
        MonoInstance<GameSceneController>.instance.uiPlaying.imgHealth.depth += 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthBack.depth += 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthContainer.depth += 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.ShowHealth();
        MonoInstance<GameSceneController>.instance.uiPlaying.RefreshPanel();

        MonoInstance<TutorialManager>.instance.arrowUp.enabled = true;
        MonoInstance<TutorialManager>.instance.arrowUp.transform.localPosition = MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthContainer.transform.position);
    }

    public override bool CheckComplete()
    {
        if (MonoInstance<TimeManager>.instance.time - startTime < DURATION_TIME)
        {
            return false;
        }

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

        MonoInstance<GameSceneController>.instance.uiPlaying.imgHealth.depth -= 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthBack.depth -= 24;
        MonoInstance<GameSceneController>.instance.uiPlaying.imgHealthContainer.depth -= 24;

        MonoInstance<TutorialManager>.instance.arrowUp.enabled = false;
    }
}
