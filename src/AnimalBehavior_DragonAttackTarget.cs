/*
 * A ranged attack for the dragon. It always targets the player and zeroes vertical velocity on
 * enter and on every executed frame, so it hovers while attacking. At hitTime it spits a Dragon
 * projectile from trMagicSpawn at the player's mid-height. It tracks its own endTime for the cool
 * time, in addition to the agent's lastAttackTime, and starts when the player is alive, cooltime
 * has passed since endTime and the player is within ATTACK_RADIUS.
 */
using UnityEngine;
using BehaviorTree;

// The dragon hovers (it stops rising and sinking too), turns to the player and at hitTime spits a fireball
// from its mouth (trMagicSpawn).
public class AnimalBehavior_DragonAttackTarget : AnimalBehavior_AttackTarget
{
    private const float ATTACK_RADIUS = 40f;
    private const float FIREBALL_SPEED = 15f;

    private Transform trMagicSpawn;
    /// <summary>
    /// For example, at time 0 with cooltime 3, 0 minus -100 gives 100, which exceeds 3, so the
    /// first attack is not held back.
    /// </summary>
    private float endTime = -100;

    public AnimalBehavior_DragonAttackTarget(BevNode _o_ParentNode, Transform _trMagicSpawn, float _hitTime, float _attackDuration, float _cooltime)
        : base(_o_ParentNode, null, null, _hitTime, _attackDuration, _cooltime)
    {
        trMagicSpawn = _trMagicSpawn;
        attackType = EntityAttackType.Projectile;
        stateName = "Dragon Attack";
    }

    protected override void _DoEnter(object _o_Input)
    {
        base._DoEnter(_o_Input);
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        agent.entity.velocity.y = 0;
        // The target must be set before the first executed frame, because the base execute turns
        // toward it.
        target = agent.entityPlayer;
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        // Vertical velocity is cleared before the base step on every frame, not only on enter.
        if (agent != null)
            agent.entity.velocity.y = 0;
        return base._DoExecute(_o_Input, _o_Output);
    }

    protected override void Hit(BevInputData agent)
    {
        var endPos = agent.entityPlayer.pos;
        // The shot aims at half the player's height above its feet.
        endPos.y += agent.entityPlayer.Height * 0.5f;
        var rotation = Quaternion.LookRotation(endPos - trMagicSpawn.position);
        MonoInstance<ProjectileFactory>.instance.Create(ProjectileType.Dragon, trMagicSpawn.position, rotation, rotation, FIREBALL_SPEED, agent.entity.damage, Entity.CollideLayer.Player, agent.entity.pos);
    }

    protected override void _DoExit(object _o_Input, BevRunningStatus _ui_ExitID)
    {
        base._DoExit(_o_Input, _ui_ExitID);
        // endTime is stamped after the base exit, which has already set lastAttackTime.
        endTime = MonoInstance<TimeManager>.instance.time;
    }

    protected override bool CanStart(BevInputData agent)
    {
        // This replaces the base test entirely: there is no CanChase or sight check here, and the
        // distance is the 3D distance strictly under 40.
        return !agent.entityPlayer.IsDead
            && MonoInstance<TimeManager>.instance.time - endTime > cooltime
            && Vector3.Distance(agent.entity.pos, agent.entityPlayer.pos) < ATTACK_RADIUS;
    }
}
