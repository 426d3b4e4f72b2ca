/// <summary>
/// Resumes the tutorial enemy, completes as soon as the player is below full health, and then stops
/// all enemy actions, passing false.
/// </summary>
public class TutorialGetAttacked : Tutorial {
	public TutorialGetAttacked ()
	{
	}

	public override void Enter ()
	{
		MonoInstance<TutorialManager>.instance.entityEnemy.ResumeAction();
	}

	public override bool CheckComplete ()
	{
		if (!MonoInstance<World>.instance.player.IsFullHealth) {
			return true;
		}
		return false;
		
	}

	public override void OnComplete ()
	{
		MonoInstance<TutorialManager>.instance.entityEnemy.StopAllAction(false);
	}
}
