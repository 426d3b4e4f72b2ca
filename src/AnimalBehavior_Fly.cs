/*
 * A wander node for flight. On enter the direction is a random horizontal one. Whenever
 * IsNearMapEdge is true, the direction is pointed back at the player before the base wander step
 * moves the entity. After that step, this node sets vertical velocity from the entity's height
 * within heightRange.
 */
using UnityEngine;
using BehaviorTree;

// The dragon's roaming, a wander in the air: flapping flight keeps it within heightRange, gliding lets it sink
// towards the bottom of it; near the edge of the boss stage it turns back towards the player.
public class AnimalBehavior_Fly : AnimalBehavior_Wander
{
    private FlyType flyType;
    private Vector2 heightRange;

    public AnimalBehavior_Fly(BevNode _o_ParentNode, FlyType _flyType, Vector2 _flyTimeRange, Vector2 _heightRange)
        : base(_o_ParentNode, _flyTimeRange)
    {
        flyType = _flyType;
        heightRange = _heightRange;
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;

        if (flyType == FlyType.Glide)
            agent.entity.animationController.PlayAnimGlide();
        else
            agent.entity.animationController.PlayAnimFly();

        wanderTime = UnityEngine.Random.Range(wanderTimeRange.x, wanderTimeRange.y);
        timeFlag = 0;
        // A normalized random point in the unit circle gives a random horizontal heading of unit
        // length.
        var unitCir = UnityEngine.Random.insideUnitCircle.normalized;
        direction = new Vector3(unitCir.x, 0, unitCir.y);
        // The state is named after the fly type.
        agent.curState = flyType.ToString();
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        // This is checked before the base step each frame, so that step already uses the new
        // heading.
        if (thisEntity.IsNearMapEdge())
        {
            direction = agent.entityPlayer.pos - thisEntity.pos;
            direction.y = 0;
            direction.Normalize();
        }

        BevRunningStatus status = base._DoExecute(_o_Input, _o_Output);

        // heightLerp is the entity's place within heightRange, clamped to 0..1. For example, with
        // range (10, 20), a height of 15 gives 0.5, anything below 10 gives 0, and anything above
        // 20 gives 1.
        float heightLerp = Mathf.Clamp01((thisEntity.pos.y - heightRange.x) / (heightRange.y - heightRange.x));
        if (flyType == FlyType.Glide)
            thisEntity.velocity.y = heightLerp > 0 ? -1 : 0;
        else
            thisEntity.velocity.y = Mathf.Lerp(UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(-2, 0), heightLerp);
        return status;
    }
}
