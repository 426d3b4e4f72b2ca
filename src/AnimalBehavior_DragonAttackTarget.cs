using UnityEngine;
using BehaviorTree;

// The dragon hovers, turns to the player and at hitTime spits a fireball from its mouth (trMagicSpawn).
public class AnimalBehavior_DragonAttackTarget : BevNodeTerminal
{
    private const float ATTACK_RADIUS = 40f;
    private const float FIREBALL_SPEED = 15f;

    private Transform trMagicSpawn;
    private float hitTime;
    private float attackDuration;
    private float cooltime;
    private float timeFlag;
    private float endTime = -100;
    private bool hited;
    private bool isAttacking;

    public AnimalBehavior_DragonAttackTarget(BevNode _o_ParentNode, Transform _trMagicSpawn, float _hitTime, float _attackDuration, float _cooltime)
        : base(_o_ParentNode)
    {
        trMagicSpawn = _trMagicSpawn;
        hitTime = _hitTime;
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
        agent.entity.velocity = Vector3.zero;
        agent.entity.animationController.PlayAnimAttack();
        agent.attackType = EntityAttackType.Projectile;
        agent.curState = "Dragon Attack";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var thisEntity = agent.entity;

        timeFlag += agent.deltaTime;
        thisEntity.velocity = Vector3.zero;

        if (!hited && timeFlag > hitTime)
        {
            hited = true;
            MonoInstance<AudioManager>.instance.PlayAttack(thisEntity.attackAudio);
            var endPos = agent.entityPlayer.pos;
            endPos.y += agent.entityPlayer.Height * 0.5f;
            var rotation = Quaternion.LookRotation(endPos - trMagicSpawn.position);
            MonoInstance<ProjectileFactory>.instance.Create(ProjectileType.Dragon, trMagicSpawn.position, rotation, rotation, FIREBALL_SPEED, thisEntity.damage, Entity.CollideLayer.Player, thisEntity.pos);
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
        endTime = MonoInstance<TimeManager>.instance.time;
    }

    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;
        if (isAttacking)
            return true;
        return !agent.entityPlayer.IsDead
            && MonoInstance<TimeManager>.instance.time - endTime > cooltime
            && Vector3.Distance(agent.entity.pos, agent.entityPlayer.pos) < ATTACK_RADIUS;
    }
}
