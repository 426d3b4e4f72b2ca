/*
 * Step that waits at least one unit of the time manager's time after Enter, then on a touch or
 * left click starts the black-mask tween that passes the night; it finishes once GrowUp sets the
 * tutorial wheat to its last growth stage.
 */
using UnityEngine;

public class TutorialWheatGrowth : Tutorial
{
    private const float DURATION_TIME = 1;
    UITutorialMessageEntry messageEntry;
    private float startTime;
    private bool isNightPassing;
    private bool isGrown;

    public TutorialWheatGrowth(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);
        startTime = MonoInstance<TimeManager>.instance.time;
        isNightPassing = false;
        isGrown = false;
    }

    public override bool CheckComplete()
    {
        // The night flag lets the tween start only once, however many more taps follow.
        if (!isNightPassing && MonoInstance<TimeManager>.instance.time - startTime >= DURATION_TIME && (Input.touchCount > 0 || Input.GetMouseButtonDown(0)))
        {
            // the night passes: GameSceneController.HideBlackMask calls TutorialManager.ChangeAfterDark, which calls GrowUp.
            isNightPassing = true;
            MonoInstance<GameSceneController>.instance.TweenBlackMask();
        }
        return isGrown;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
    }

    public void GrowUp()
    {
        Vector3i pos = MonoInstance<TutorialManager>.instance.WheatPos;
        Map map = MonoInstance<World>.instance.map;
        // The wheat jumps straight to the maximum meta data, and the block is marked for update so
        // the map picks up the change.
        map.SetBlockMetaData(pos.x, pos.y, pos.z, BlockWheat.MAX_META_DATA);
        map.MarkBlockUpdate(pos.x, pos.y, pos.z);
        isGrown = true;
    }
}
