/// <summary>
/// Step that lifts the package entry for one fuel in the converter panel, keeps the finger on it,
/// and waits for the tutorial manager's fuel flag, which Enter clears first so an earlier success
/// cannot end the step at once. OnComplete restores the entry's depth and hides the converter's
/// fuel dialog.
/// </summary>
public class TutorialSelectFuel : Tutorial
{
    int fuelID;
    UITutorialMessageEntry messageEntry;
    NewUIItemPackageEntry fuelEntry;

    public TutorialSelectFuel(string description, int fuelID)
    {
        this.description = description;
        this.fuelID = fuelID;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        MonoInstance<TutorialManager>.instance.IsFuelOK = false;
        fuelEntry = MonoInstance<GameSceneController>.instance.uiConverter.GetFuelEntry(fuelID);
        // A missing fuel entry skips the highlight and finger; the flag alone decides completion.
        if (fuelEntry != null)
        {
            fuelEntry.SetDepthUp();
        }
    }

    public override bool CheckComplete()
    {
        if (fuelEntry != null && !MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(fuelEntry.transform.position));
        }
        return MonoInstance<TutorialManager>.instance.IsFuelOK;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        if (fuelEntry != null)
        {
            fuelEntry.ResetDepth();
        }
        MonoInstance<GameSceneController>.instance.uiConverter.HideDialogFuel();
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
