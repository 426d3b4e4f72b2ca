/*
 * Step that locks movement, allows rotation, and adds up how far the player's rotation turns
 * between checks until the total reaches the angle given to the constructor.
 */
using UnityEngine;

public class TutorialRotateCamera : Tutorial
{
    private float angleNeedRotate;
    private float angleRotated;
    private Quaternion lastRotation;

    private UITutorialMessageEntry messageEntry;

    public TutorialRotateCamera(float angle)
    {
        this.angleNeedRotate = angle;
        description = GlobalStringManager.dict["tutorial_rotate_camera"];
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);
        lastRotation = World.instance.player.GetRotation();

        TutorialManager.instance.inputHandler.isMovable = false;
        TutorialManager.instance.inputHandler.isRotatable = true;
    }

    public override bool CheckComplete()
    {
        Quaternion rotation = World.instance.player.GetRotation();
        // Angles between checks are summed, so turning 30 degrees left then 30 right counts as 60,
        // not 0.
        angleRotated += Quaternion.Angle(lastRotation, rotation);
        lastRotation = rotation;
        return angleRotated >= angleNeedRotate;
    }

    public override void OnComplete()
    {
        // Only rotation is locked again here; movement is not switched back.
        TutorialManager.instance.inputHandler.isRotatable = false;
        messageEntry.ShowOver();
    }
}
