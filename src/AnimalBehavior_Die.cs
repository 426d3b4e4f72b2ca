using BehaviorTree;

// At zero health: the death animation and sound, the drops and the player's experience; after disappearTime
// a puff of smoke and the entity goes back to AnimalCreator's pool (it stays in this node until then).
public class AnimalBehavior_Die : BevNodeTerminal
{
    private float timeFlag;
    private bool recycled;

    public AnimalBehavior_Die(BevNode _o_ParentNode)
        : base(_o_ParentNode)
    {
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        var thisEntity = agent.entity;

        timeFlag = 0;
        recycled = false;
        thisEntity.velocity.x = 0;
        thisEntity.velocity.z = 0;
        thisEntity.animationController.PlayDieAnim();
        MonoInstance<AudioManager>.instance.PlayAnimalAudio(thisEntity.deathAudio);
        thisEntity.DropItems();
        thisEntity.AddPlayerExperience();
        agent.curState = "Die";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        thisEntity.velocity.x = 0;
        thisEntity.velocity.z = 0;
        timeFlag += agent.deltaTime;
        if (!recycled && timeFlag > thisEntity.disappearTime)
        {
            recycled = true;
            thisEntity.SpawnSmoke();
            thisEntity.Recycle(true);
        }
        return BevRunningStatus.k_BRS_Executing;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        return agent.entity.GetHealth() <= 0;
    }
}
