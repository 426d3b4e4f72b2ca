/// <summary>
/// Lets the player fight: Enter shows the localized attack hint at the top, enables interaction and
/// resumes the tutorial enemy, and the step completes once that enemy's game object is inactive.
/// </summary>
public class TutorialAttack : Tutorial {
    UITutorialMessageEntry messageEntry;

	public TutorialAttack ()
	{
        description = GlobalStringManager.dict["tutorial_attack"];
	}

    public override void Enter() {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Top);
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
		MonoInstance<TutorialManager>.instance.entityEnemy.ResumeAction();
    }

    public override bool CheckComplete() {
		if (!MonoInstance<TutorialManager>.instance.entityEnemy.gameObject.active) {
			return true;
		} else {
			return false;
		}
	}

	public override void OnComplete ()
	{
        messageEntry.ShowOver();
	}
}
