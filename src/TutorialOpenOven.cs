// As opening a chest, until the oven's panel is open.
public class TutorialOpenOven : TutorialOpenChest
{
    public TutorialOpenOven(string description)
        : base(description)
    {
    }

    public override bool CheckComplete()
    {
        return GameSceneController.instance.uiConverter.gameObject.active;
    }
}
