/*
 * Has the player choose the summoned mount. Enter shows a medium message and raises the summon
 * backdrop and the selected-mount flag by 21 depth units. CheckComplete points the finger at that
 * flag and completes when the world's tamedEntityManager.selectedEntity equals index. OnComplete
 * undoes the depth change and hides the message and finger.
 */
using UnityEngine;

public class TutorialSelectSummoning : Tutorial
{
    private int index;
    UITutorialMessageEntry messageEntry;

    public TutorialSelectSummoning(string description, int index)
    {
        this.description = description;
        this.index = index;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.imgSummonBack.depth += 21;
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.selectedMountFlag.depth += 21;
    }

    public override bool CheckComplete()
    {
        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.selectedMountFlag.transform.position));
        }

        // Completion reads the world's state rather than the tab's UI, so any path that sets
        // selectedEntity to index finishes the step.
        return MonoInstance<World>.instance.tamedEntityManager.selectedEntity == index;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.imgSummonBack.depth -= 21;
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.selectedMountFlag.depth -= 21;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
