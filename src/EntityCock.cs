/*
 * A passive animal's behavior tree, with panic, then a loop selector holding escape, then a
 * weighted random pick among wander, idle and eat. The favor particle is a Love effect.
 */
using BehaviorTree;
using UnityEngine;

public class EntityCock : EntityLiving
{
	protected override void AddExtraBevTreeNode()
	{
		BevNode panic = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(panic);
		// Loop selector built with 3 and true; escape is its only child.
		BevNode loopSelector = new BevNodeLoopSelector(bevRoot, 3, true);
		bevRoot.AddChildNode(loopSelector);
		BevNode escape = new AnimalBehavior_Escape(loopSelector);
		loopSelector.AddChildNode(escape);
		BevNodeWeightedRandomSelector randomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(randomSelector);
		BevNode wander = new AnimalBehavior_Wander(randomSelector, new Vector2(3f, 6f));
		// Weights 9, 3 and 1 sum to 13, so wander holds 9/13 (about 69%) of the weight, idle 3/13
		// and eat 1/13.
		randomSelector.AddChildNode(wander, 9f);
		BevNode idle = new AnimalBehavior_Idle(randomSelector, new Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
		randomSelector.AddChildNode(idle, 3f);
		// Eating reuses the idle behavior with the Eat animation and a shorter 2.2 to 2.5 range.
		BevNode eat = new AnimalBehavior_Idle(randomSelector, new Vector2(2.2f, 2.5f), AnimalBehavior_Idle.IdleAnimationType.Eat);
		randomSelector.AddChildNode(eat, 1f);
	}

	protected override void SpawnFavorParticle()
	{
		// Spawns the Love effect at particleSpawnPos.
		MonoInstance<SimpleEffectPool>.instance.CreateSimple(SimpleEffectType.Love, particleSpawnPos);
	}
}
