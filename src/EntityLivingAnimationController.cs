/*
 * Plays named clips on the component's legacy Animation through short cross-fades, so callers ask
 * for an action by method rather than by clip name. Walk and run share one clip and differ only in
 * playback speed, and the death request stops all clips when the model has no death clip.
 */
using UnityEngine;

public class EntityLivingAnimationController : MonoBehaviour 
{
    private static string dieAnimName = "die";
	private static string attackAnimName = "attack";
	private static string walkAnimName = "walk";
	private static string idleAnimName = "idle";
	private static string hitedAnimName = "hited";
    private static string flyAnimName = "fly";
    private static string glideAnimName = "glide";
    private static string eatAnimName = "eat";
    private static string additionAttackAnimName = "addition_attack";
    public bool hasDeathAnimation = true;
	
	#region EntityLivingAnimationInterface
	
	public void PlayDieAnim()
	{
        // Models without a "die" clip set this false, so no cross-fade is asked for a clip they
        // lack.
        if(hasDeathAnimation)
        {
		    animation.CrossFade(dieAnimName, 0.1f);
        }
        else
        {
            StopAllAnimation();
        }
	}

	public void PlayAnimAttack()
	{
		animation.CrossFade(attackAnimName, 0.1f);
	}

	public void PlayAnimWalk()
	{
		// Speed is reset here because PlayAnimRun leaves the shared walk clip at 2.5.
		animation[walkAnimName].speed = 1;
		animation.CrossFade(walkAnimName, 0.2f);
	}

	public void PlayAnimIdle()
	{
		animation.CrossFade(idleAnimName, 0.1f);
	}

    public void PlayAnimEat()
    {
        animation.CrossFade(eatAnimName, 0.1f);
    }

	public void PlayAnimRun()
	{
        // Run reuses the walk clip at 2.5 times speed, with a 0.1 s fade instead of walk's 0.2 s.
        animation[walkAnimName].speed = 2.5f;
		animation.CrossFade(walkAnimName, 0.1f);
	}

	public void PlayAnimHited()
	{
		animation.CrossFade(hitedAnimName, 0.1f);
	}

    public void PlayAnimFly()
    {
        animation.CrossFade(flyAnimName, 0.1f);
    }

    public void PlayAnimGlide()
    {
        animation.CrossFade(glideAnimName, 0.1f);
    }

    public void PlayAnimAdditionAttack()
    {
        animation.CrossFade(additionAttackAnimName, 0.1f);
    }
	
	public void StopAllAnimation()
	{
		animation.Stop();
	}
	#endregion
}
