/// <summary>
/// A boss that adds a magic attack and flight in the air once its health drops below a threshold,
/// on top of the usual melee nodes. It also replaces MoveEntity with a version that makes it climb
/// walls at crawlSpeed.
/// </summary>
public class EntityVampire : EntityBoss {
    public float crawlSpeed;
    public UnityEngine.Transform magicSpawnPosition;
    /// <summary>
    /// A percentage of maxHealth. For example, 30 with maxHealth 500 makes a threshold of 150 for
    /// both health-gated nodes.
    /// </summary>
    public float healthLinePercentage;
    public float magicAttackRadius;
    public float magicHitTime;
    public float magicAttackDuration;
    public float magicCooltime;
    public EntityVampire() {
    }
    protected override void AddExtraBevTreeNode() {
        // The threshold is computed once, when the tree is built, from the maxHealth in effect at
        // that time.
        BehaviorTree.BevNode magicAttack = new AnimalBehavior_VampireMagicAttack(bevRoot, new AnimalBehavior_PreconditionHealthLowerThan(healthLinePercentage * maxHealth / 100f), magicSpawnPosition, magicAttackRadius, magicHitTime, magicAttackDuration, magicCooltime);
        bevRoot.AddChildNode(magicAttack);
        BehaviorTree.BevNode wanderInAir = new AnimalBehavior_WanderInAir(bevRoot, new AnimalBehavior_PreconditionHealthLowerThan(healthLinePercentage * maxHealth / 100f), new UnityEngine.Vector2(10f, 14f), new UnityEngine.Vector2(25f, 30f));
        bevRoot.AddChildNode(wanderInAir);
        BehaviorTree.BevNode rageAttack = new AnimalBehavior_RageAttack(bevRoot, MonoInstance<World>.instance.player, new UnityEngine.Vector3(2f, 6f, 2f), hitTime, attackDuration, cooltime);
        bevRoot.AddChildNode(rageAttack);
        BehaviorTree.BevNode panic = new AnimalBehavior_Panic(bevRoot);
        bevRoot.AddChildNode(panic);
        // The melee attack box is (0.5, 1, 0.5), smaller than the wolf's or the tiger's.
        BehaviorTree.BevNode attackTarget = new AnimalBehavior_AttackTarget(bevRoot, MonoInstance<World>.instance.player, new UnityEngine.Vector3(0.5f, 1f, 0.5f), hitTime, attackDuration, cooltime);
        bevRoot.AddChildNode(attackTarget);
        BehaviorTree.BevNode coolDown = new AnimalBehavior_CoolDown(bevRoot);
        bevRoot.AddChildNode(coolDown);
        BehaviorTree.BevNode moveToTarget = new AnimalBehavior_MoveToTarget(bevRoot, null);
        bevRoot.AddChildNode(moveToTarget);
        BehaviorTree.BevNodeWeightedRandomSelector randomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
        bevRoot.AddChildNode(randomSelector);
        BehaviorTree.BevNode wander = new AnimalBehavior_Wander(randomSelector, new UnityEngine.Vector2(3f, 6f));
        randomSelector.AddChildNode(wander, 2f);
        BehaviorTree.BevNode idle = new AnimalBehavior_Idle(randomSelector, new UnityEngine.Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
        randomSelector.AddChildNode(idle, 1f);
    }
    /// <summary>
    /// Resolves one move in two collision passes. The first pass clips against colliders but
    /// ignores air walls, and only serves to detect a real wall. The second pass clips against all
    /// layers and moves the box y, then x, then z. Afterwards it decides between a step jump, a
    /// wall crawl or stopping vertical velocity.
    /// </summary>
    public override void MoveEntity(float x, float y, float z) {
        float deltaTime = UnityEngine.Time.deltaTime;
        x += pushVelocity.x * deltaTime;
        y += pushVelocity.y * deltaTime;
        z += pushVelocity.z * deltaTime;
        float OffsetX = x;
        float OffsetY = y;
        float OffsetZ = z;
        AABB originalAabb = aabb.copy();
        System.Collections.Generic.List<PhysicsHelper.CollideInfo> collisions = PhysicsHelper.GetCollidingAABBIgnoreAirWall(this, aabb.AddCoord(x, y, z));
        bool blockedByWall = false;
        // First pass: every axis is clipped against the box before it moves. The only output used
        // is whether x or z changed, which means a solid wall that is not an air wall.
        for (int i = 0; ((i < collisions.Count) && (y != 0f)); i++) {
            y = collisions[i].aabb.CalculateYOffset(aabb, y);
        }
        for (int i = 0; ((i < collisions.Count) && (x != 0f)); i++) {
            x = collisions[i].aabb.CalculateXOffset(aabb, x);
        }
        for (int i = 0; ((i < collisions.Count) && (z != 0f)); i++) {
            z = collisions[i].aabb.CalculateZOffset(aabb, z);
        }
        blockedByWall = !((UnityEngine.Mathf.Approximately(OffsetX, x) && UnityEngine.Mathf.Approximately(OffsetZ, z)));
        // The query box uses the offsets already clipped by the first pass. Each axis is applied
        // to the box before the next axis is clipped, so x is checked at the new height.
        collisions = PhysicsHelper.GetCollidingAABBs(this, aabb.AddCoord(x, y, z), false, true, Entity.CollideLayer.All);
        for (int i = 0; ((i < collisions.Count) && (y != 0f)); i++) {
            y = collisions[i].aabb.CalculateYOffset(aabb, y);
        }
        aabb.Offset(0f, y, 0f);
        for (int i = 0; ((i < collisions.Count) && (x != 0f)); i++) {
            x = collisions[i].aabb.CalculateXOffset(aabb, x);
        }
        aabb.Offset(x, 0f, 0f);
        for (int i = 0; ((i < collisions.Count) && (z != 0f)); i++) {
            z = collisions[i].aabb.CalculateZOffset(aabb, z);
        }
        aabb.Offset(0f, 0f, z);
        // While in water with canAutoSwing set, vertical velocity is set to swimSpeed on every
        // move.
        if ((canAutoSwing && isInWater)) {
            velocity.y = swimSpeed;
        }
        bool canStep = (canAutoSwing && (isGrounded || isInWater));
        bool jumped = false;
        // When a horizontal axis was clipped, the original box is shifted by the requested offset
        // on the clipped axes and raised by StepHeight + 0.01 (1.01 for a StepHeight of 1). If
        // nothing collides there, it jumps.
        if (StepHeight > 0.1f && canStep) {
            if (!UnityEngine.Mathf.Approximately(x, OffsetX) || !UnityEngine.Mathf.Approximately(z, OffsetZ)) {
                AABB stepAabb = originalAabb.copy();
                collisions = PhysicsHelper.GetCollidingAABBs(this, stepAabb.Offset(((UnityEngine.Mathf.Approximately(x, OffsetX) ? 0f : OffsetX)), ((StepHeight + 0.01f)), ((UnityEngine.Mathf.Approximately(z, OffsetZ) ? 0f : OffsetZ))), false, true, Entity.CollideLayer.All);
                if (collisions.Count == 0) {
                    velocity.y = jumpSpeed;
                    jumped = true;
                }
            }
        }
        nextPosition = aabb.getPos();
        isCollidedHorizontally = (!UnityEngine.Mathf.Approximately(OffsetX, x) || !UnityEngine.Mathf.Approximately(OffsetZ, z));
        isCollidedVertically = !UnityEngine.Mathf.Approximately(OffsetY, y);
        // Grounded only when downward movement was clipped; a clip while moving up does not count.
        isGrounded = (!UnityEngine.Mathf.Approximately(OffsetY, y) && OffsetY < 0f);
        // Crawling happens only when there was no step jump, the box hit something horizontally,
        // and the first pass saw a wall that is not an air wall. Vertical velocity then becomes
        // crawlSpeed, which lets the vampire climb.
        if (!jumped && isCollidedHorizontally && blockedByWall) {
            jumped = true;
            velocity.y = crawlSpeed;
        }
        // A vertical clip zeroes vertical velocity unless a jump or crawl set it during this call.
        if (!UnityEngine.Mathf.Approximately(y, OffsetY) && !jumped) {
            velocity.y = 0f;
        }
        PushEntity(x, y, z);
    }
}
