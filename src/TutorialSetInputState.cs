/// <summary>
/// Switches the player's input permissions for the span of one step. Enter writes the four start
/// flags for rotating, moving, interacting and digging into TutorialManager's input handler, and
/// OnComplete writes the four end flags. CheckComplete always returns true, so the step ends as
/// soon as it is checked, and the end set is what remains afterwards.
/// </summary>
public class TutorialSetInputState : Tutorial
{
    private bool startMovable;
    private bool startRotatable;
    private bool startInteractable;
    private bool startDiggable;

    private bool endMovable;
    private bool endRotatable;
    private bool endInteractable;
    private bool endDiggable;

    public TutorialSetInputState(bool startMovable, bool startRotatable, bool startInteractable, bool startDiggable, bool endMovable, bool endRotatable, bool endInteractable, bool endDiggable)
    {
        this.startMovable = startMovable;
        this.startRotatable = startRotatable;
        this.startInteractable = startInteractable;
        this.startDiggable = startDiggable;
        this.endMovable = endMovable;
        this.endRotatable = endRotatable;
        this.endInteractable = endInteractable;
        this.endDiggable = endDiggable;
    }

    public override void Enter()
    {
        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = startRotatable;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = startMovable;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = startInteractable;
        MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = startDiggable;

        // Turning movement off also calls StopMove on the player; when movement stays on, the
        // player's current motion is left as it is.
        if (!startMovable)
        {
            MonoInstance<World>.instance.player.StopMove();
        }
    }

    public override bool CheckComplete()
    {
        // No condition is awaited here, so the start flags last only until completion is handled.
        return true;
    }

    public override void OnComplete()
    {
        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = endRotatable;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = endMovable;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = endInteractable;
        MonoInstance<TutorialManager>.instance.inputHandler.isDiggable = endDiggable;
    }
}
