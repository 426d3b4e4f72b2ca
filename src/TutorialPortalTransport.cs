/*
 * Step that raises the portal panel's enter button and its title by 24 depth, keeps the finger on
 * the button, and finishes once the player stands within 2.5 units of the target position given to
 * the constructor.
 */
using UnityEngine;

public class TutorialPortalTransport : Tutorial
{
    private UITutorialMessageEntry messageEntry;
    private Vector3 targetPosition;

    public TutorialPortalTransport(string description, Vector3 position)
    {
        this.description = description;
        this.targetPosition = position;
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        GameSceneController.instance.uiPortal.imgPortalEnter.depth += 24;
        GameSceneController.instance.uiPortal.imgPortalEnterTitle.depth += 24;
    }

    public override bool CheckComplete()
    {
        if (!TutorialManager.instance.imgFinger.gameObject.active)
        {
            TutorialManager.instance.ShowPressFinger(TutorialManager.instance.trTutorialPanel.InverseTransformPoint(GameSceneController.instance.uiPortal.imgPortalEnter.transform.position));
        }
        // Straight-line distance: a player at (1, 0, 2) with the target at the origin is about
        // 2.24 away and passes.
        return Vector3.Distance(targetPosition, World.instance.player.pos) < 2.5f;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        // Removes the 24 added in Enter from both widgets.
        GameSceneController.instance.uiPortal.imgPortalEnter.depth -= 24;
        GameSceneController.instance.uiPortal.imgPortalEnterTitle.depth -= 24;
        TutorialManager.instance.HidePressFinger();
    }
}
