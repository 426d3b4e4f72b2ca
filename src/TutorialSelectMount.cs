/*
 * Has the player pick the mount page at index. Enter lifts that page flag's button sprite and icon
 * by 21 depth units. CheckComplete points a finger at the button until uiTabMount.selectedPage
 * equals index. OnComplete lowers both sprites by the same 21 and hides the message and finger.
 */
using UnityEngine;

public class TutorialSelectMount : Tutorial
{
    private int index;

    UISprite imgBtTarget;
    UISprite imgIcon;
    UITutorialMessageEntry messageEntry;

    public TutorialSelectMount(string description, int index)
    {
        this.description = description;
        this.index = index;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        imgIcon = MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.pageFlag[index].icon;
        imgBtTarget = MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.pageFlag[index].GetComponent<UISprite>();
        // The offset must match the subtraction in OnComplete so both sprites return to their
        // first depth; for example, depth 5 goes to 26 and back to 5.
        imgIcon.depth += 21;
        imgBtTarget.depth += 21;
    }

    public override bool CheckComplete()
    {
        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(imgBtTarget.transform.position));
        }

        return MonoInstance<GameSceneController>.instance.uiPackage.uiTabMount.selectedPage == index;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        imgIcon.depth -= 21;
        imgBtTarget.depth -= 21;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
