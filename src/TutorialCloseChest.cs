/// <summary>
/// Asks the player to close the chest panel: Enter shows a centred message and lifts the chest
/// close image by 24 depth, CheckComplete keeps a finger on that image and succeeds once the
/// playing panel's game object is active again, and OnComplete undoes the depth change and hides
/// message and finger.
/// </summary>
public class TutorialCloseChest : Tutorial {
	UITutorialMessageEntry messageEntry;

	public TutorialCloseChest ()
	{
        description = GlobalStringManager.dict["tutorial_close_chest"];
	}

	public override void Enter ()
	{
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        MonoInstance<GameSceneController>.instance.uiChest.imgClose.depth += 24;
	}

	public override bool CheckComplete ()
	{

        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active) {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiChest.imgClose.transform.position));
        }
        // Completion is read from the playing panel, not from the chest panel itself.
        if (MonoInstance<GameSceneController>.instance.uiPlaying.gameObject.active) {
			return true;
		} else {
			return false;
		}
	}

	public override void OnComplete ()
	{
        messageEntry.ShowOver();
        MonoInstance<GameSceneController>.instance.uiChest.imgClose.depth -= 24;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
	}
}
