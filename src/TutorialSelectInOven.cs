// As selecting a craft, in the oven's list.
public class TutorialSelectInOven : TutorialSelectCraft
{
    public TutorialSelectInOven(string description, int craftID)
        : base(description, craftID)
    {
    }

    protected override NewUIItemCraftEntry GetCraftEntry()
    {
        return MonoInstance<GameSceneController>.instance.uiConverter.GetCraftEntry(craftID);
    }
}
