using UnityEngine;
using BehaviorTree;

// When the player's hits have filled the entity's rage (EntityLiving.rage reaches maxRage; such hits no longer
// make it flinch), it strikes back at once, over a wider range and twice as hard, and the rage empties.
public class AnimalBehavior_RageAttack : AnimalBehavior_AttackTarget
{
    public AnimalBehavior_RageAttack(BevNode _o_ParentNode, EntityPlayer _target, Vector3 _attackRange, float _hitTime, float _attackDuration, float _cooltime)
        : base(_o_ParentNode, _target, _attackRange, _hitTime, _attackDuration, _cooltime)
    {
        damageRatio = 2;
        stateName = "Rage Attack";
    }

    protected override void _DoExit(object _o_Input, BevRunningStatus _ui_ExitID)
    {
        base._DoExit(_o_Input, _ui_ExitID);
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        agent.entity.rage = 0;
    }

    protected override bool CanStart(BevInputData agent)
    {
        var thisEntity = agent.entity;
        return thisEntity.maxRage > 0 && thisEntity.rage >= thisEntity.maxRage
            && AnimalBehavior_MoveToTarget.CanChase(agent)
            && InReach(agent);
    }
}
