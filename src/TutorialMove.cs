/*
 * A tutorial step that finishes once the player has walked a given distance. Enter shows the
 * message, dims the screen with a cutout moved over the joystick, and allows moving but not
 * turning. CheckComplete, which the manager polls every frame, adds up how far the player has
 * moved since the previous poll.
 */
using UnityEngine;

public class TutorialMove : Tutorial
{
    protected float distanceNeedMove;
    /// <summary>
    /// Not reset in Enter, so it starts from its default of zero for a new instance.
    /// </summary>
    protected float distanceMoved;
    protected Vector3 lastPosition;

    protected UITutorialMessageEntry messageEntry;

    public TutorialMove(float distance)
    {
        this.distanceNeedMove = distance;
        description = GlobalStringManager.dict["tutorial_move"];
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);
        lastPosition = World.instance.player.transform.position;

        TutorialManager.instance.objBlackMask.active = true;
        TutorialManager.instance.objCutoutMask.active = true;

        NewUIPlaying uiPlaying = GameSceneController.instance.uiPlaying;
        uiPlaying.joyStick.Show();
        TutorialManager.instance.trCutoutMask.localPosition = TutorialManager.instance.trTutorialPanel.InverseTransformPoint(uiPlaying.joyStick.transform.position);

        TutorialManager.instance.inputHandler.isMovable = true;
        TutorialManager.instance.inputHandler.isRotatable = false;

        GameSceneController.instance.uiPlaying.buttonMask.active = true;
        GameSceneController.instance.uiPlaying.buttonMask.active = false;
    }

    public override bool CheckComplete()
    {
        // Adds up displacement between frames, so walking back and forth still counts; e.g. moves
        // of 0.3 and then 0.4 make 0.7.
        distanceMoved += Mathf.Abs(Vector3.Distance(World.instance.player.transform.position, lastPosition));
        lastPosition = World.instance.player.transform.position;
        // Any movement at all lifts the masks at once, but the step stays open until the total
        // strictly exceeds the goal.
        if(distanceMoved > 0)
        {
            TutorialManager.instance.objBlackMask.active = false;
            TutorialManager.instance.objCutoutMask.active = false;
        }
        if(distanceMoved > distanceNeedMove)
        {
            return true;
        }
        return false;
    }

    public override void OnComplete()
    {
        TutorialManager.instance.objBlackMask.active = false;
        TutorialManager.instance.objCutoutMask.active = false;
        messageEntry.ShowOver();
    }

}
