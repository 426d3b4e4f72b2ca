using BehaviorTree;

// The box monster hops after the player, as AnimalBehavior_Wander_Box hops around.
public class AnimalBehavior_MoveToTarget_Box : AnimalBehavior_MoveToTarget
{
    private Regulator moveTimer;

    public AnimalBehavior_MoveToTarget_Box(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition)
        : base(_o_ParentNode, _o_NodePrecondition)
    {
        moveTimer = new Regulator(0.6f);
    }

    // On the ground the box only creeps, and hops each time moveTimer is ready.
    public static void Hop(EntityLiving thisEntity, Regulator moveTimer, float deltaTime)
    {
        if (thisEntity.isGrounded)
        {
            thisEntity.velocity.x *= 0.2f;
            thisEntity.velocity.z *= 0.2f;
            if (moveTimer.IsReady(deltaTime))
                thisEntity.velocity.y = 5;
        }
    }

    protected override void _DoEnter(object _o_Input)
    {
        base._DoEnter(_o_Input);

        moveTimer.Reset();
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        BevRunningStatus status = base._DoExecute(_o_Input, _o_Output);
        var agent = _o_Input as BevInputData;
        if (agent != null)
            Hop(agent.entity, moveTimer, agent.deltaTime);
        return status;
    }
}
