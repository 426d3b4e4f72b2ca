using UnityEngine;
using BehaviorTree;

// Runs away from the player for a while, as long as the entity still bears hatred (it was hit lately).
public class AnimalBehavior_Escape : BevNodeTerminal
{
    private const float RUN_SPEED_RATIO = 2f;

    private float escapeTime;
    private float timeFlag;
    private Vector3 direction;

    public AnimalBehavior_Escape(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;

        agent.entity.animationController.PlayAnimRun();
        escapeTime = UnityEngine.Random.Range(1f, 2f);
        timeFlag = 0;
        direction = agent.entity.pos - agent.entityPlayer.pos;
        direction.y = 0;
        direction = Quaternion.Euler(0, UnityEngine.Random.Range(-45f, 45f), 0) * direction.normalized;
        agent.curState = "Escape";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var deltaTime = agent.deltaTime;
        var thisEntity = agent.entity;

        thisEntity.velocity.x = direction.x * thisEntity.moveSpeed * RUN_SPEED_RATIO;
        thisEntity.velocity.z = direction.z * thisEntity.moveSpeed * RUN_SPEED_RATIO;
        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), deltaTime * thisEntity.rotateSpeed);

        timeFlag += deltaTime;
        if (timeFlag > escapeTime)
            return BevRunningStatus.k_BRS_Finish;

        return BevRunningStatus.k_BRS_Executing;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        return agent.entity.hatred > 0;
    }
}
