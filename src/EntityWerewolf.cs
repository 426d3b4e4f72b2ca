/// <summary>
/// A boss with the same node order as the wolf: rage attack, panic, attack on the player, cooldown,
/// move to target, and a weighted choice between wander and idle. It does not override
/// SpawnFavorParticle.
/// </summary>
public class EntityWerewolf : EntityBoss {
    public EntityWerewolf() {
    }
    protected override void AddExtraBevTreeNode() {
        BehaviorTree.BevNode rageAttack = new AnimalBehavior_RageAttack(bevRoot, MonoInstance<World>.instance.player, new UnityEngine.Vector3(2f, 6f, 2f), hitTime, attackDuration, cooltime);
        bevRoot.AddChildNode(rageAttack);
        BehaviorTree.BevNode panic = new AnimalBehavior_Panic(bevRoot);
        bevRoot.AddChildNode(panic);
        // Passes Vector3.zero as the attack box, where the wolf and the tiger pass non-zero
        // extents.
        BehaviorTree.BevNode attackTarget = new AnimalBehavior_AttackTarget(bevRoot, MonoInstance<World>.instance.player, UnityEngine.Vector3.zero, hitTime, attackDuration, cooltime);
        bevRoot.AddChildNode(attackTarget);
        BehaviorTree.BevNode coolDown = new AnimalBehavior_CoolDown(bevRoot);
        bevRoot.AddChildNode(coolDown);
        BehaviorTree.BevNode moveToTarget = new AnimalBehavior_MoveToTarget(bevRoot, null);
        bevRoot.AddChildNode(moveToTarget);
        // Wander has weight 2 and idle has weight 1, the same as in the wolf's tree.
        BehaviorTree.BevNodeWeightedRandomSelector randomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
        bevRoot.AddChildNode(randomSelector);
        BehaviorTree.BevNode wander = new AnimalBehavior_Wander(randomSelector, new UnityEngine.Vector2(3f, 6f));
        randomSelector.AddChildNode(wander, 2f);
        BehaviorTree.BevNode idle = new AnimalBehavior_Idle(randomSelector, new UnityEngine.Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
        randomSelector.AddChildNode(idle, 1f);
    }
}
