/*
 * Terminal behavior-tree nodes that drive an animal entity from the BevInputData passed in as node
 * input: a ranged attack that fires one projectile at the player, a ground wander, an airborne
 * wander that keeps to a height band, and a hopping wander. Each node resets its timer and picks
 * its parameters in _DoEnter. It then adds agent.deltaTime in _DoExecute and returns Finish once
 * the elapsed time passes its limit, so entry must run before the execute ticks. The nodes steer
 * by writing entity.velocity and by easing transform.rotation toward a target direction.
 */
using System;
using UnityEngine;
using BehaviorTree;

public class AnimalBehavior_VampireMagicAttack : BevNodeTerminal
{
    /// <summary>
    /// Point the projectile is launched from and aimed from; the hit step reads its position.
    /// </summary>
    Transform trMagicSpawn;
    Vector3 direction;

    /// <summary>
    /// The constructor always overwrites this, so the 0.9 initializer never survives construction.
    /// </summary>
    float attackDuration = 0.9f;
    /// <summary>
    /// Seconds elapsed since _DoEnter. It is reset there and accumulated each _DoExecute tick.
    /// </summary>
    float timeFlag;
    /// <summary>
    /// TimeManager time recorded by _DoExit and read by _DoEvaluate for the cooldown. It starts at
    /// 0, so the first attack is blocked until the clock passes cooltime.
    /// </summary>
    float endTime;
    float attackRadius;
    float hitTime;
    float cooltime;
    /// <summary>
    /// Set once the projectile has been fired, so each attack fires at most once.
    /// </summary>
    bool hited;
    public AnimalBehavior_VampireMagicAttack(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition, Transform _trMagicSpawn, float _attackRadius, float _hitTime, float _attackDuration, float _cooltime)
        : base(_o_ParentNode, _o_NodePrecondition)
    {
        trMagicSpawn = _trMagicSpawn;
        attackRadius = _attackRadius;
        hitTime = _hitTime;
        attackDuration = _attackDuration;
        cooltime = _cooltime;
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        var thisEntity = agent.entity;

        timeFlag = 0;
        hited = false;

        thisEntity.velocity = Vector3.zero;
        thisEntity.animationController.PlayAnimAdditionAttack();
        // Marks the agent as mid-attack. _DoEvaluate returns true while this holds, which skips
        // the cooldown and range checks until _DoExit clears it.
        agent.attackType = EntityAttackType.Projectile;
        agent.curState = "Vampire Attack";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;

        timeFlag += agent.deltaTime;
        var thisEntity = agent.entity;

        // Only the vertical component is zeroed here; the whole velocity was zeroed on entry.
        thisEntity.velocity.y = 0;

        // Fires on the first tick whose elapsed time passes hitTime.
        if (!hited && timeFlag > hitTime)
        {
            MonoInstance<AudioManager>.instance.PlayAttack(agent.entity.attackAudio);
            // Aims at the player's mid-height. For example, a player pos.y of 10 and a Height of 2
            // give a target y of 11.
            var endPos = agent.entityPlayer.pos;
            endPos.y += agent.entityPlayer.Height * 0.5f;
            direction = endPos - trMagicSpawn.position;
            var quaternion = Quaternion.LookRotation(direction);
            // The spawn point is nudged by one frame of the entity's own movement.
            MonoInstance<ProjectileFactory>.instance.Create(ProjectileType.Vampire, trMagicSpawn.position + thisEntity.velocity * agent.deltaTime, quaternion, quaternion, 12, thisEntity.damage, Entity.CollideLayer.Player, thisEntity.pos);
            hited = true;
        }

        // This runs after the hit step, so a tick that passes both hitTime and attackDuration
        // still fires before finishing.
        if (timeFlag > attackDuration)
            return BevRunningStatus.k_BRS_Finish;

        // Turns toward the player by a Lerp factor of deltaTime*5. At a deltaTime of 0.02 that is
        // 10% of the remaining turn per tick.
        direction = agent.entityPlayer.pos - thisEntity.pos;
        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), agent.deltaTime * 5);
        return BevRunningStatus.k_BRS_Executing;
    }

    protected override void _DoExit(object _o_Input, BevRunningStatus _ui_ExitID)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        agent.attackType = EntityAttackType.None;
        endTime = MonoInstance<TimeManager>.instance.time;
    }
    protected override bool _DoEvaluate(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return false;

		// An attack already in progress always passes, so the node is not dropped mid-swing.
		if (agent.attackType == EntityAttackType.Projectile)
            return true;

        // Cooldown is measured from the end of the last attack. With a cooltime of 3 and an end at
        // time 10, the next attack is allowed only after time 13.
        if (MonoInstance<TimeManager>.instance.time - endTime <= cooltime)
            return false;
        // The player must be inside 80% of attackRadius. A radius of 10 needs a distance under 8.
        if (Vector3.Distance(agent.entity.pos, agent.entityPlayer.pos) >= attackRadius * 0.8f)
            return false;

        return true;
    }
}

public class AnimalBehavior_Wander : BevNodeTerminal
{
    /// <summary>
    /// x is the lower bound and y the upper bound of the random wander duration, in seconds.
    /// </summary>
    protected Vector2 wanderTimeRange;

    protected float wanderTime;

    protected float timeFlag;

    protected Vector3 direction;
    public AnimalBehavior_Wander(BevNode _o_ParentNode, Vector2 _wanderTimeRange)
        : base(_o_ParentNode)
    {
        wanderTimeRange = _wanderTimeRange;
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        agent.entity.animationController.PlayAnimWalk();

        wanderTime = UnityEngine.Random.Range(wanderTimeRange.x, wanderTimeRange.y);
        timeFlag = 0;
        // Normalizing a random point in the unit circle gives a random horizontal heading of
        // length 1.
        var unitCir = UnityEngine.Random.insideUnitCircle.normalized;
        direction = new Vector3(unitCir.x, 0, unitCir.y);
        agent.curState = "Wander";

    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var deltaTime = agent.deltaTime;
        var thisEntity = agent.entity;

        // Only x and z are written, so vertical velocity stays under other control.
        thisEntity.velocity.x = direction.x * agent.entity.moveSpeed;
        thisEntity.velocity.z = direction.z * agent.entity.moveSpeed;
        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), deltaTime * thisEntity.rotateSpeed);

        timeFlag += deltaTime;
        if (timeFlag > wanderTime)
            return BevRunningStatus.k_BRS_Finish;

        return BevRunningStatus.k_BRS_Executing;
    }
    protected override bool _DoEvaluate(object _o_Input)
    {
         // Always eligible, so this node can serve as a fallback when nothing else passes.
         return true;
    }
}

public class AnimalBehavior_WanderInAir : BevNodeTerminal
{
    private Vector2 wanderTimeRange;

    private float wanderTime;

    private float timeFlag;

    private float velocityY;

    private Vector3 direction;

    /// <summary>
    /// x is the low height and y the high height of the band the entity drifts within.
    /// </summary>
    private Vector2 heightRange;

    public AnimalBehavior_WanderInAir(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition, Vector2 _wanderTimeRange, Vector2 _heightRange)
        : base(_o_ParentNode, _o_NodePrecondition)
    {
        wanderTimeRange = _wanderTimeRange;
        heightRange = _heightRange;
    }

    protected override void _DoEnter(object _o_Input)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return;
        agent.entity.animationController.PlayAnimWalk();

        wanderTime = UnityEngine.Random.Range(wanderTimeRange.x, wanderTimeRange.y);
        timeFlag = 0;
        var unitCir = UnityEngine.Random.insideUnitCircle.normalized;
        direction = new Vector3(unitCir.x, 0, unitCir.y);
        agent.curState = "Wander";
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var deltaTime = agent.deltaTime;
        var thisEntity = agent.entity;

        thisEntity.velocity.x = direction.x * agent.entity.moveSpeed;
        thisEntity.velocity.z = direction.z * agent.entity.moveSpeed;
        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), deltaTime * thisEntity.rotateSpeed);

        // Maps the height to 0..1 within the band. With a band of (5,15) and y=12 this gives 0.7;
        // below 5 it clamps to 0 and above 15 to 1.
        float heightLerp = Mathf.Clamp01((agent.entity.pos.y - heightRange.x) / (heightRange.y - heightRange.x));
        // Blends a random climb speed (0..2) with a random sink speed (-2..0). At 0 the entity
        // only climbs and at 1 it only sinks. Both values are re-rolled each tick.
        velocityY = Mathf.Lerp(UnityEngine.Random.Range(0f, 2f), UnityEngine.Random.Range(-2f, 0f), heightLerp);
        thisEntity.velocity.y = velocityY;

        timeFlag += deltaTime;
        if (timeFlag > wanderTime)
            return BevRunningStatus.k_BRS_Finish;

        return BevRunningStatus.k_BRS_Executing;
    }
    protected override bool _DoEvaluate(object _o_Input)
    {
         return true;
    }
}

/// <summary>
/// Wander that moves in hops: slowed on the ground and full speed in the air.
/// </summary>
public class AnimalBehavior_Wander_Box : AnimalBehavior_Wander
{
    private Regulator moveTimer;

    public AnimalBehavior_Wander_Box(BevNode _o_ParentNode, Vector2 _wanderTimeRange)
        : base(_o_ParentNode, _wanderTimeRange)
    {
        moveTimer = new Regulator(0.6f);
    }

    protected override void _DoEnter(object _o_Input)
    {
        // The base call picks wanderTime and direction, resets timeFlag and starts the walk
        // animation, all of which the execute step below relies on.
        base._DoEnter(_o_Input);

        moveTimer.Reset();
    }

    protected override BevRunningStatus _DoExecute(object _o_Input, object _o_Output)
    {
        var agent = _o_Input as BevInputData;
        if (agent == null) return BevRunningStatus.k_BRS_Finish;
        var deltaTime = agent.deltaTime;
        var thisEntity = agent.entity;

        thisEntity.velocity.x = direction.x * agent.entity.moveSpeed;
        thisEntity.velocity.z = direction.z * agent.entity.moveSpeed;
        // On the ground, horizontal speed drops to 20% and an upward speed of 5 is set whenever
        // moveTimer reports ready. Most ground is therefore covered while airborne.
        if (thisEntity.isGrounded)
        {
            thisEntity.velocity.x *= 0.2f;
            thisEntity.velocity.z *= 0.2f;
            if (moveTimer.IsReady(deltaTime))
                thisEntity.velocity.y = 5;
        }

        thisEntity.transform.rotation = Quaternion.Lerp(thisEntity.transform.rotation, Quaternion.LookRotation(direction), deltaTime * thisEntity.rotateSpeed);

        timeFlag += deltaTime;
        if (timeFlag > wanderTime)
            return BevRunningStatus.k_BRS_Finish;

        return BevRunningStatus.k_BRS_Executing;
    }
}
