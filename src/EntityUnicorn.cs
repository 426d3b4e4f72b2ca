/// <summary>
/// A living animal with no attack nodes: it panics, escapes under a loop selector, and otherwise
/// chooses between wander and idle. Its favor particle is the Love effect.
/// </summary>
public class EntityUnicorn : EntityLiving {
    public EntityUnicorn() {
    }
    protected override void AddExtraBevTreeNode() {
        BehaviorTree.BevNode panic = new AnimalBehavior_Panic(bevRoot);
        bevRoot.AddChildNode(panic);
        // Escape is the only child of this loop selector, which is built with 3 and true.
        BehaviorTree.BevNodeLoopSelector loopSelector = new BehaviorTree.BevNodeLoopSelector(bevRoot, 3, true);
        bevRoot.AddChildNode(loopSelector);
        BehaviorTree.BevNode escape = new AnimalBehavior_Escape(loopSelector);
        loopSelector.AddChildNode(escape);
        // Wander has weight 2 and idle has weight 1, the same as the other animals in this
        // document.
        BehaviorTree.BevNodeWeightedRandomSelector randomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
        bevRoot.AddChildNode(randomSelector);
        BehaviorTree.BevNode wander = new AnimalBehavior_Wander(randomSelector, new UnityEngine.Vector2(3f, 6f));
        randomSelector.AddChildNode(wander, 2f);
        BehaviorTree.BevNode idle = new AnimalBehavior_Idle(randomSelector, new UnityEngine.Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
        randomSelector.AddChildNode(idle, 1f);
    }
    protected override void SpawnFavorParticle() {
        MonoInstance<SimpleEffectPool>.instance.CreateSimple(SimpleEffectType.Love, particleSpawnPos);
    }
}
