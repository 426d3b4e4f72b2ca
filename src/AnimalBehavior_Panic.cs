/*
 * Hit-reaction leaf. The isHited flag makes _DoEvaluate pass, and _DoEnter consumes that flag and
 * fixes a push direction away from the player. _DoExecute slides the entity that way until
 * PANIC_TIME seconds have passed, and _DoExit stops its horizontal motion.
 */
using UnityEngine;
using BehaviorTree;

// The flinch when hit: plays the hit animation and is pushed back from the player for a moment.
public class AnimalBehavior_Panic : BevNodeTerminal
{
    private const float PANIC_TIME = 0.5f;

    private float timeFlag;
    /// <summary>
    /// Keeps _DoEvaluate true after isHited is cleared on entry, so a selector does not leave this
    /// node before it finishes.
    /// </summary>
    private bool isPanicking;
    private Vector3 direction;

    public AnimalBehavior_Panic(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;

        // Clearing the flag on entry means a hit during the flinch sets it again, which starts a
        // fresh panic once this one finishes.
        agent.isHited = false;
        isPanicking = true;
        timeFlag = 0;
        direction = agent.entity.pos - agent.entityPlayer.pos;
        direction.y = 0;
        direction.Normalize();
        agent.entity.animationController.PlayAnimHited();
        agent.curState = "Panic";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;

        agent.entity.velocity.x = direction.x * agent.entity.moveSpeed;
        agent.entity.velocity.z = direction.z * agent.entity.moveSpeed;

        timeFlag += agent.deltaTime;
        // Example: with 0.2 s ticks the timer reads 0.2, 0.4, 0.6, so the third tick is the first
        // above 0.5 and finishes the flinch.
        if (timeFlag > PANIC_TIME)
            return BevRunningStatus.k_BRS_Finish;

        return BevRunningStatus.k_BRS_Executing;
    }

    protected override void _DoExit(object _o_Input, BevRunningStatus _ui_ExitID)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        isPanicking = false;
        agent.entity.velocity.x = 0;
        agent.entity.velocity.z = 0;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        return agent.isHited || isPanicking;
    }
}
