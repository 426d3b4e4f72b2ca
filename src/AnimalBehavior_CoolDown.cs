/*
 * A behaviour-tree leaf that keeps the entity standing and turning toward the player while less
 * than entity.cooltime has passed since the lastAttackTime stamped by
 * AnimalBehavior_AttackTarget's exit. It plays the idle animation on enter and finishes in the
 * first frame the cool time has run out.
 */
using BehaviorTree;

// After an attack, while its cool time (EntityLiving.cooltime) runs, the entity stands facing the player.
public class AnimalBehavior_CoolDown : BevNodeTerminal
{
    public AnimalBehavior_CoolDown(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        agent.entity.animationController.PlayAnimIdle();
        agent.curState = "CoolDown";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        thisEntity.velocity.x = 0;
        thisEntity.velocity.z = 0;
        AnimalBehavior_AttackTarget.TurnTo(thisEntity, agent.entityPlayer.pos, agent.deltaTime);

        // Once cooling ends, the node finishes in that same frame, and its evaluation fails from
        // then on too.
        if (IsCooling(agent))
            return BevRunningStatus.k_BRS_Executing;
        return BevRunningStatus.k_BRS_Finish;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        // CanChase must also hold, so while the player cannot be chased this node is not chosen,
        // even during the cool time.
        return IsCooling(agent) && AnimalBehavior_MoveToTarget.CanChase(agent);
    }

    private static bool IsCooling(BevInputData agent)
    {
        // The test is strict. With cooltime 1.5 and the last attack at 10, cooling lasts until
        // just before 11.5. It uses the entity's cooltime, not the cooltime field of an attack
        // node.
        return MonoInstance<TimeManager>.instance.time - agent.lastAttackTime < agent.entity.cooltime;
    }
}
