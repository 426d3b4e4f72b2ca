/// <summary>
/// A moving step that takes its text from the caller and also allows camera turning. Completion
/// still comes from the inherited distance check.
/// </summary>
public class TutorialMoveAround : TutorialMove
{
    public TutorialMoveAround(string description, float distance)
        : base(distance)
    {
        this.description = description;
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
        // Unlike the base step, turning is allowed here.
        TutorialManager.instance.inputHandler.isRotatable = true;

        GameSceneController.instance.uiPlaying.buttonMask.active = true;
        GameSceneController.instance.uiPlaying.buttonMask.active = false;

        // The panel is refreshed after the joystick and input flags change.
        uiPlaying.RefreshPanel();
    }

    public override void OnComplete()
    {
        // After the shared cleanup, moving and turning are locked again and the player is stopped,
        // so no joystick motion carries into the next step.
        base.OnComplete();
        TutorialManager.instance.inputHandler.isMovable = false;
        TutorialManager.instance.inputHandler.isRotatable = false;
        World.instance.player.StopMove();
    }
}
