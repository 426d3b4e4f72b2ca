/*
 * A behaviour-tree leaf that holds the entity still horizontally for a random time drawn from
 * idleTimeRange, playing the eat or idle animation. Its evaluation always succeeds, and it
 * finishes once that time has passed.
 */
using UnityEngine;
using BehaviorTree;

public class AnimalBehavior_Idle : BevNodeTerminal
{
    public enum IdleAnimationType
    {
        Idle = 0,
        Eat = 1,
    }

    private Vector2 idleTimeRange;
    private float idleTime;
    private float timeFlag;
    /// <summary>
    /// This chooses both the animation played and the curState name, "Idle" or "Eat".
    /// </summary>
    private IdleAnimationType idleAnimationType;

    public AnimalBehavior_Idle(BevNode _o_ParentNode, Vector2 _idleTimeRange, IdleAnimationType _idleAnimationType = IdleAnimationType.Idle)
        : base(_o_ParentNode)
    {
        idleTimeRange = _idleTimeRange;
        idleAnimationType = _idleAnimationType;
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;

        if (idleAnimationType == IdleAnimationType.Eat)
            agent.entity.animationController.PlayAnimEat();
        else
            agent.entity.animationController.PlayAnimIdle();

        // A new duration is drawn on each enter. For example, a range of (2, 5) gives between 2
        // and 5 seconds.
        idleTime = UnityEngine.Random.Range(idleTimeRange.x, idleTimeRange.y);
        timeFlag = 0;
        agent.curState = idleAnimationType.ToString();
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;

        // Only horizontal velocity is cleared each frame, and vertical velocity is left as it is.
        agent.entity.velocity.x = 0;
        agent.entity.velocity.z = 0;

        timeFlag += agent.deltaTime;
        // The comparison is strict, so the node finishes on the first frame whose accumulated time
        // exceeds idleTime.
        if (timeFlag > idleTime)
            return BevRunningStatus.k_BRS_Finish;

        return BevRunningStatus.k_BRS_Executing;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        return true;
    }
}
