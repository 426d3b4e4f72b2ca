using UnityEngine;
using BehaviorTree;

// The hag's attack from afar: when the player is within reach and in sight, it casts, and at the entity's
// hitTime a magic flies from its hands to the player.
public class AnimalBehavior_MagicAttackTarget : BevNodeTerminal
{
    private const float ATTACK_RADIUS = 12f;
    private const float MAGIC_SPEED = 12f;

    private float attackDuration;
    private float cooltime;
    private float timeFlag;
    private bool hited;
    private bool isAttacking;

    public AnimalBehavior_MagicAttackTarget(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition, float _attackDuration, float _cooltime)
        : base(_o_ParentNode, _o_NodePrecondition)
    {
        attackDuration = _attackDuration;
        cooltime = _cooltime;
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
        agent.attackType = EntityAttackType.Projectile;
        agent.curState = "Magic Attack";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        timeFlag += agent.deltaTime;
        thisEntity.velocity.x = 0;
        thisEntity.velocity.z = 0;

        if (!hited && timeFlag > thisEntity.hitTime)
        {
            hited = true;
            MonoInstance<AudioManager>.instance.PlayAttack(thisEntity.attackAudio);
            var startPos = thisEntity.pos;
            startPos.y += thisEntity.Height * 0.75f;
            var endPos = agent.entityPlayer.pos;
            endPos.y += agent.entityPlayer.Height * 0.5f;
            var rotation = Quaternion.LookRotation(endPos - startPos);
            MonoInstance<ProjectileFactory>.instance.Create(ProjectileType.Hag, startPos, rotation, rotation, MAGIC_SPEED, thisEntity.damage, Entity.CollideLayer.Player, thisEntity.pos);
        }

        if (timeFlag > attackDuration)
            return BevRunningStatus.k_BRS_Finish;

        Vector3 direction = agent.entityPlayer.pos - thisEntity.pos;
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
            && Vector3.Distance(agent.entity.pos, agent.entityPlayer.pos) < ATTACK_RADIUS
            && agent.entity.CheckAttack(agent.entityPlayer);
    }
}
