// The finger presses at the centre of the screen, as for opening a chest, until a block is ploughed.
public class TutorialPlough : TutorialOpenChest
{
    public TutorialPlough(string description)
        : base(description)
    {
    }

    public override void Enter()
    {
        MonoInstance<TutorialManager>.instance.IsPloughed = false;
        base.Enter();
    }

    public override bool CheckComplete()
    {
        return MonoInstance<TutorialManager>.instance.IsPloughed;
    }
}
