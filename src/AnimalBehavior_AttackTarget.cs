using UnityEngine;
using BehaviorTree;

// A melee attack: when the target is within attackRange (the entity's box grown by it on each axis) and the
// cool time has passed, plays the attack and at hitTime hurts the target if it is still in range and in sight.
public class AnimalBehavior_AttackTarget : BevNodeTerminal
{
    protected Entity target;
    protected Vector3 attackRange;
    protected float hitTime;
    protected float attackDuration;
    protected float cooltime;
    protected float damageRatio = 1;
    protected bool isAttacking;

    private float timeFlag;
    private bool hited;

    public AnimalBehavior_AttackTarget(BevNode _o_ParentNode, EntityPlayer _target, Vector3 _attackRange, float _hitTime, float _attackDuration, float _cooltime)
        : base(_o_ParentNode)
    {
        target = _target;
        attackRange = _attackRange;
        hitTime = _hitTime;
        attackDuration = _attackDuration;
        cooltime = _cooltime;
    }

    public static bool IsInRange(Entity self, Entity target, Vector3 range)
    {
        AABB box = self.aabb.copy();
        box.MinX -= range.x;
        box.MaxX += range.x;
        box.MinY -= range.y;
        box.MaxY += range.y;
        box.MinZ -= range.z;
        box.MaxZ += range.z;
        return box.intersectWith(target.aabb);
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;

        timeFlag = 0;
        hited = false;
        isAttacking = true;
        agent.entity.velocity.x = 0;
        agent.entity.velocity.z = 0;
        agent.entity.animationController.PlayAnimAttack();
        agent.attackType = EntityAttackType.Melee;
        agent.curState = "Attack";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        timeFlag += agent.deltaTime;
        thisEntity.velocity.x = 0;
        thisEntity.velocity.z = 0;

        if (!hited && timeFlag > hitTime)
        {
            hited = true;
            MonoInstance<AudioManager>.instance.PlayAttack(thisEntity.attackAudio);
            if (IsInRange(thisEntity, target, attackRange) && thisEntity.CheckAttack(target))
                target.OnDamage(DamageType.Entity, thisEntity.damage * damageRatio);
        }

        if (timeFlag > attackDuration)
            return BevRunningStatus.k_BRS_Finish;

        Vector3 direction = target.pos - thisEntity.pos;
        direction.y = 0;
        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), agent.deltaTime * thisEntity.rotateSpeed);
        return BevRunningStatus.k_BRS_Executing;
    }

    protected override void _DoExit(object _o_Input, BevRunningStatus _ui_ExitID)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        isAttacking = false;
        agent.attackType = EntityAttackType.None;
        agent.lastAttackTime = MonoInstance<TimeManager>.instance.time;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        if (isAttacking)
            return true;
        return MonoInstance<TimeManager>.instance.time - agent.lastAttackTime > cooltime
            && AnimalBehavior_MoveToTarget.CanChase(agent)
            && IsInRange(agent.entity, target, attackRange);
    }
}
