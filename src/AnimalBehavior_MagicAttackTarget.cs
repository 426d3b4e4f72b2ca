/*
 * A ranged attack for the hag built on AnimalBehavior_AttackTarget. It aims at the player, takes
 * its hitTime from the entity on each enter rather than from the constructor, and at that moment
 * launches a Hag projectile from three quarters of its height toward the player's middle. It may
 * start under the base rules, with reach replaced by a distance-and-sight test.
 */
using UnityEngine;
using BehaviorTree;

// The hag's attack from afar: when the player is within reach and in sight, it casts, and at the entity's
// hitTime a magic flies from its hands to the player.
public class AnimalBehavior_MagicAttackTarget : AnimalBehavior_AttackTarget
{
    private const float ATTACK_RADIUS = 12f;
    private const float MAGIC_SPEED = 12f;

    public AnimalBehavior_MagicAttackTarget(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition, float _attackDuration, float _cooltime)
        : base(_o_ParentNode, _o_NodePrecondition, null, 0, _attackDuration, _cooltime)
    {
        attackType = EntityAttackType.Projectile;
        stateName = "Magic Attack";
    }

    protected override void _DoEnter(object _o_Input)
    {
        base._DoEnter(_o_Input);
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        target = agent.entityPlayer;
        // This is read after the base enter has reset timeFlag, so a change to the entity's
        // hitTime takes effect on the next attack.
        hitTime = agent.entity.hitTime;
    }

    protected override void Hit(BevInputData agent)
    {
        var thisEntity = agent.entity;
        var startPos = thisEntity.pos;
        // For example, with a height of 2 the magic starts 1.5 above the entity's feet.
        startPos.y += thisEntity.Height * 0.75f;
        var endPos = agent.entityPlayer.pos;
        endPos.y += agent.entityPlayer.Height * 0.5f;
        var rotation = Quaternion.LookRotation(endPos - startPos);
        // Unlike the base Hit, nothing here re-checks range or sight, so the projectile is
        // launched even if the player has moved away during the cast.
        MonoInstance<ProjectileFactory>.instance.Create(ProjectileType.Hag, startPos, rotation, rotation, MAGIC_SPEED, thisEntity.damage, Entity.CollideLayer.Player, thisEntity.pos);
    }

    protected override bool InReach(BevInputData agent)
    {
        // The 3D distance must be strictly under 12, and CheckAttack must pass as well. CanStart
        // also applies the base cool-time and CanChase tests.
        return Vector3.Distance(agent.entity.pos, agent.entityPlayer.pos) < ATTACK_RADIUS
            && agent.entity.CheckAttack(agent.entityPlayer);
    }
}
