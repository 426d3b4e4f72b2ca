// As opening a chest, until the portal's panel is open.
public class TutorialOpenPortal : TutorialOpenChest
{
    public TutorialOpenPortal(string description)
        : base(description)
    {
    }

    public override bool CheckComplete()
    {
        return GameSceneController.instance.uiPortal.gameObject.active;
    }
}
