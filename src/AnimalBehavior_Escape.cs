using UnityEngine;
using BehaviorTree;

// Runs away from the player for a while, as long as the entity still bears hatred (it was hit lately):
// a wander at running speed, away from the player give or take 45 degrees.
public class AnimalBehavior_Escape : AnimalBehavior_Wander
{
    private const float RUN_SPEED_RATIO = 2f;

    public AnimalBehavior_Escape(BevNode _o_ParentNode)
        : base(_o_ParentNode, new Vector2(1f, 2f))
    {
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;

        agent.entity.animationController.PlayAnimRun();
        wanderTime = UnityEngine.Random.Range(wanderTimeRange.x, wanderTimeRange.y);
        timeFlag = 0;
        direction = agent.entity.pos - agent.entityPlayer.pos;
        direction.y = 0;
        direction = Quaternion.Euler(0, UnityEngine.Random.Range(-45f, 45f), 0) * direction.normalized;
        agent.curState = "Escape";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        BevRunningStatus status = base._DoExecute(_o_Input, _o_Output);
        var agent = _o_Input as BevInputData;
        if (agent == null) return status;
        agent.entity.velocity.x *= RUN_SPEED_RATIO;
        agent.entity.velocity.z *= RUN_SPEED_RATIO;
        return status;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        return agent.entity.hatred > 0;
    }
}
