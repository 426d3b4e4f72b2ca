/*
 * Has the player open the feed list. Enter shows a message and clears the tab's forbidFeed.
 * CheckComplete keeps the finger on the feed item and completes when the feed list dialog is
 * active. OnComplete sets forbidFeed back to true and hides the message and finger.
 */
using UnityEngine;

public class TutorialUIFeed : Tutorial
{
    UITutorialMessageEntry messageEntry;

    public TutorialUIFeed(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.forbidFeed = false;
    }

    public override bool CheckComplete()
    {
        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.imgFeedItem.transform.position));
        }

        // The check reads the dialog's active state, so it completes however the dialog was
        // opened.
        if (MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.ojDialogFeedList.active)
        {
            return true;
        }

        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.forbidFeed = true;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
