/*
 * Leaf that keeps the entity idle and still while its current buff is Sleep. It never finishes on
 * its own, so it runs until evaluation fails and a selector transitions it out.
 */
using BehaviorTree;

// Lies still while the Sleep buff lasts (EntityLivingBuffController ends it after its duration).
public class AnimalBehavior_Sleep : BevNodeTerminal
{
    public AnimalBehavior_Sleep(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        agent.entity.animationController.PlayAnimIdle();
        agent.curState = "Sleep";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        // Only x and z are zeroed; vertical velocity is left as it is.
        agent.entity.velocity.x = 0;
        agent.entity.velocity.z = 0;
        return BevRunningStatus.k_BRS_Executing;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        return agent.entity.buffController.GetBuff() == BuffType.Sleep;
    }
}
