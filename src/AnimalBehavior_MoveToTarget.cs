/*
 * Behaviour-tree leaf that chases the player. _DoEvaluate keeps it selectable only while CanChase
 * holds, and _DoEnter starts the walk animation and sets the state name. Each _DoExecute tick then
 * points the horizontal velocity at the player and turns the entity toward it. CanChase is static,
 * so other nodes such as the rage attack use the same hostility test.
 */
using UnityEngine;
using BehaviorTree;

// Walks straight at the player while the entity is hostile to it.
public class AnimalBehavior_MoveToTarget : BevNodeTerminal
{
    /// <summary>
    /// Distance in world units within which the player is noticed even without hatred or boss
    /// status.
    /// </summary>
    private const float SIGHT_RADIUS = 16f;

    protected Vector3 direction;

    public AnimalBehavior_MoveToTarget(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition)
        : base(_o_ParentNode, _o_NodePrecondition)
    {
    }

    // Hostile: not befriended (tamed, or fed enough), and the player is alive and either seen, or hated after a hit; a boss always is.
    public static bool CanChase(BevInputData agent)
    {
        var thisEntity = agent.entity;
        if (agent.entityPlayer.IsDead || thisEntity.IsFriendly())
            return false;
        return thisEntity.hatred > 0 || thisEntity.IsBoss() || Vector3.Distance(thisEntity.pos, agent.entityPlayer.pos) < SIGHT_RADIUS;
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        agent.entity.animationController.PlayAnimWalk();
        agent.curState = "MoveToTarget";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        // Zeroing y before Normalize keeps the chase flat; if the player is straight above, the
        // vector is zero and Normalize leaves it zero.
        direction = agent.entityPlayer.pos - thisEntity.pos;
        direction.y = 0;
        direction.Normalize();
        thisEntity.velocity.x = direction.x * thisEntity.moveSpeed;
        thisEntity.velocity.z = direction.z * thisEntity.moveSpeed;
        // Lerp by deltaTime * rotateSpeed turns the facing a fraction of the way per tick instead
        // of snapping to it.
        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), agent.deltaTime * thisEntity.rotateSpeed);

        return BevRunningStatus.k_BRS_Executing;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        return CanChase(agent);
    }
}
