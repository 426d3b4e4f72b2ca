/*
 * Builds the alpaca's behavior tree by adding three children to the root in order: a panic node, a
 * loop selector holding an escape node, and a weighted random choice among wander, idle and eat.
 * With weights 9, 3 and 1, wander is picked 9 times in 13, about 69%. Its favor effect is a Love
 * particle at particleSpawnPos.
 */
using UnityEngine;

public class EntityAlpaca : EntityLiving
{
	protected override void AddExtraBevTreeNode()
	{
		BehaviorTree.BevNode panic = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(panic);
		BehaviorTree.BevNode loopSelector = new BehaviorTree.BevNodeLoopSelector(bevRoot, 3, true);
		bevRoot.AddChildNode(loopSelector);
		BehaviorTree.BevNode escape = new AnimalBehavior_Escape(loopSelector);
		loopSelector.AddChildNode(escape);
		BehaviorTree.BevNodeWeightedRandomSelector randomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(randomSelector);
		BehaviorTree.BevNode wander = new AnimalBehavior_Wander(randomSelector, new Vector2(3f, 6f));
		randomSelector.AddChildNode(wander, 9f);
		BehaviorTree.BevNode idle = new AnimalBehavior_Idle(randomSelector, new Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
		randomSelector.AddChildNode(idle, 3f);
		BehaviorTree.BevNode eat = new AnimalBehavior_Idle(randomSelector, new Vector2(1.2f, 1.5f), AnimalBehavior_Idle.IdleAnimationType.Eat);
		randomSelector.AddChildNode(eat, 1f);
	}

	protected override void SpawnFavorParticle()
	{
		MonoInstance<SimpleEffectPool>.instance.CreateSimple(SimpleEffectType.Love, particleSpawnPos);
	}
}
