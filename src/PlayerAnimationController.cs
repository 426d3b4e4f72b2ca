/*
 * Drives the first-person hand animations on legacy Animation components. Idle and walk stay
 * enabled and are blended by weight. Draw and eat get full weight while idle and walk drop to
 * zero; their stop methods stop the clip and re-enable idle and walk, and SetWalkSpeed then
 * restores the weights over later frames. Hit uses a crossfade, and fire plays on the left hand.
 * The normalized-time properties let hold states time eating and drawing.
 */
using UnityEngine;

public class PlayerAnimationController : MonoBehaviour
{
    private const string idleAnimName = "handHolderIdle";
    private const string walkAnimName = "handHolderWalk";
    private const string hitAnimName = "handHolderHit";
    private const string drawAnimName = "handHolderDraw";
    private const string eatAnimName = "handHolderEat";
    private const string fireAnimName = "handHolderFire";

    public Animation animRightHand;
    public Animation animLeftHand;
    private AnimationState animIdle;
    private AnimationState animWalk;
    private AnimationState animDraw;
    private AnimationState animEat;

    public Renderer[] arrowRenderer;

    /// <summary>
    /// Normalized time is 0 at the start of a play and 1 at its end; HoldFoodState treats more than
    /// 0.9 as finished.
    /// </summary>
    public float EatAnimationTime { get { return animEat.normalizedTime; } }
    public float DrawAnimationTime { get { return animDraw.normalizedTime; } }

    private void Awake()
    {
        animIdle = animRightHand[idleAnimName];
        animWalk = animRightHand[walkAnimName];
        animDraw = animRightHand[drawAnimName];
        animEat = animRightHand[eatAnimName];

        // All four clips share layer -1, so they blend by weight rather than override each other
        // by layer.
        animIdle.layer = -1;
        animWalk.layer = -1;
        animIdle.enabled = true;
        animWalk.enabled = true;
        animIdle.weight = 1;

        animDraw.layer = -1;
        animEat.layer = -1;
    }

    public void SetWalkSpeed(float speed)
    {
        float clampValue = Mathf.Clamp01(speed);        
        // Eases toward the target: from weight 0 with speed 1 and deltaTime 0.02, the first frame
        // gives 0.1. Idle is set to 1 minus walk, so the two always sum to 1.
        animWalk.weight = Mathf.Lerp(animWalk.weight, clampValue, Time.deltaTime * 5);
        animIdle.weight = 1 - animWalk.weight;
    }

    public bool IsHitAnimationPlaying()
    {
        return animRightHand.IsPlaying(hitAnimName);
    }

    public void PlayHitAnimation()
    {
        animRightHand.CrossFade(hitAnimName, 0.1f);
    }
    public void PlayDrawAnimation()
    {
        foreach (Renderer render in arrowRenderer)
            render.enabled = true;
        animDraw.enabled = true;
        animDraw.weight = 1;
        // Idle and walk stay enabled but weighted to zero, so only draw shows.
        animWalk.weight = 0;
        animIdle.weight = 0;
    }
    public void StopDrawAnimation()
    {
        foreach (Renderer render in arrowRenderer)
            render.enabled = false;
        animRightHand.Stop(drawAnimName);
        animIdle.enabled = true;
        animWalk.enabled = true;
    }

    public void PlayEatAnimation()
    {
        animEat.enabled = true;
        animEat.weight = 1;
        animWalk.weight = 0;
        animIdle.weight = 0;
    }
    public void StopEatAnimation()
    {
        animRightHand.Stop(eatAnimName);
        animIdle.enabled = true;
        animWalk.enabled = true;
    }

    public void PlayFireAnimation()
    {
        animLeftHand.Play(fireAnimName);
    }
}
