/*
 * A behaviour-tree leaf for an attack that runs to its end once entered, because _DoEvaluate stays
 * true while isAttacking is set. Enter halts horizontal motion, plays the attack and publishes
 * attackType and curState on the shared BevInputData. Execute counts time, calls Hit once after
 * hitTime and keeps turning toward the target. Exit clears the attack type and stamps
 * lastAttackTime, which CanStart and AnimalBehavior_CoolDown read to time the next attack.
 * Subclasses override Hit, CanStart and InReach.
 */
using UnityEngine;
using BehaviorTree;

// A melee attack: when the target is within attackRange (the entity's box grown by it on each axis) and the
// cool time has passed, plays the attack and at hitTime hurts the target if it is still in range and in sight.
// The attacks from afar derive from it and override Hit and when they may start.
public class AnimalBehavior_AttackTarget : BevNodeTerminal
{
    protected Entity target;
    protected Vector3 attackRange;
    protected float hitTime;
    protected float attackDuration;
    protected float cooltime;
    protected float damageRatio = 1;
    /// <summary>
    /// This is set on enter and cleared on exit, so evaluation holds mid-attack even after the
    /// range check fails.
    /// </summary>
    protected bool isAttacking;
    protected EntityAttackType attackType = EntityAttackType.Melee;
    protected string stateName = "Attack";

    private float timeFlag;
    /// <summary>
    /// This limits Hit to one call per attack. It is reset on each enter.
    /// </summary>
    private bool hited;

    /// <summary>
    /// attackRange is assigned after the chained constructor, which takes no range.
    /// </summary>
    public AnimalBehavior_AttackTarget(BevNode _o_ParentNode, EntityPlayer _target, Vector3 _attackRange, float _hitTime, float _attackDuration, float _cooltime)
        : this(_o_ParentNode, null, _target, _hitTime, _attackDuration, _cooltime)
    {
        attackRange = _attackRange;
    }

    /// <summary>
    /// Subclasses pass their own precondition and a null target here, then set the target on enter.
    /// </summary>
    protected AnimalBehavior_AttackTarget(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition, Entity _target, float _hitTime, float _attackDuration, float _cooltime)
        : base(_o_ParentNode, _o_NodePrecondition)
    {
        target = _target;
        hitTime = _hitTime;
        attackDuration = _attackDuration;
        cooltime = _cooltime;
    }

    /// <summary>
    /// The entity's box is grown by range on both sides of each axis. For example, x 0..1 with
    /// range.x 0.5 becomes -0.5..1.5, so a target whose box starts at 1.4 overlaps. A target
    /// touching at exactly 1.5 does not overlap, because intersectWith uses strict comparisons.
    /// </summary>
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

    // Turns the entity a step towards targetPos, upright.
    public static void TurnTo(EntityLiving thisEntity, Vector3 targetPos, float deltaTime)
    {
        Vector3 direction = targetPos - thisEntity.pos;
        // Dropping the height difference keeps the turn about the vertical axis only.
        direction.y = 0;
        // The lerp fraction is deltaTime times rotateSpeed. For example, 0.02 × 5 covers a tenth
        // of the remaining angle each frame. Quaternion.Lerp clamps any fraction above 1.
        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), deltaTime * thisEntity.rotateSpeed);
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
        // Other nodes and code read these from the agent while the attack runs.
        agent.attackType = attackType;
        agent.curState = stateName;
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        timeFlag += agent.deltaTime;
        thisEntity.velocity.x = 0;
        thisEntity.velocity.z = 0;

        // Hit is tested before the finish check, so a frame that passes both hitTime and
        // attackDuration still lands the hit.
        if (!hited && timeFlag > hitTime)
        {
            hited = true;
            MonoInstance<AudioManager>.instance.PlayAttack(thisEntity.attackAudio);
            Hit(agent);
        }

        if (timeFlag > attackDuration)
            return BevRunningStatus.k_BRS_Finish;

        // The entity turns toward the target only while the attack continues, not on its final
        // frame.
        TurnTo(thisEntity, target.pos, agent.deltaTime);
        return BevRunningStatus.k_BRS_Executing;
    }

    protected virtual void Hit(BevInputData agent)
    {
        var thisEntity = agent.entity;
        // Range and sight are re-checked at the moment of the hit, so a target that stepped away
        // during the wind-up takes no damage.
        if (IsInRange(thisEntity, target, attackRange) && thisEntity.CheckAttack(target))
            target.OnDamage(DamageType.Entity, thisEntity.damage * damageRatio);
    }

    protected override void _DoExit(object _o_Input, BevRunningStatus _ui_ExitID)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        isAttacking = false;
        agent.attackType = EntityAttackType.None;
        // The time is stamped on every exit, whatever the exit status, so an interrupted attack
        // also starts the cool time.
        agent.lastAttackTime = MonoInstance<TimeManager>.instance.time;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        return isAttacking || CanStart(agent);
    }

    protected virtual bool CanStart(BevInputData agent)
    {
        // The cool-time test is strict. With cooltime 2 and the last attack at 10, the time must
        // exceed 12. CanChase and reach must also hold.
        return MonoInstance<TimeManager>.instance.time - agent.lastAttackTime > cooltime
            && AnimalBehavior_MoveToTarget.CanChase(agent)
            && InReach(agent);
    }

    /// <summary>
    /// By default, reach is the attackRange box test used by Hit.
    /// </summary>
    protected virtual bool InReach(BevInputData agent)
    {
        return IsInRange(agent.entity, target, attackRange);
    }
}
