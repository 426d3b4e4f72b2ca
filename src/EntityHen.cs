using BehaviorTree;
using UnityEngine;

public class EntityHen : EntityLiving
{
	protected override void AddExtraBevTreeNode()
	{
		BevNode bevNode = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(bevNode);
		BevNode bevNode2 = new BevNodeLoopSelector(bevRoot, 3, true);
		bevRoot.AddChildNode(bevNode2);
		BevNode bevNode3 = new AnimalBehavior_Escape(bevNode2);
		bevNode2.AddChildNode(bevNode3);
		BevNodeWeightedRandomSelector bevNodeWeightedRandomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(bevNodeWeightedRandomSelector);
		BevNode bevNode4 = new AnimalBehavior_Wander(bevNodeWeightedRandomSelector, new Vector2(3f, 6f));
		bevNodeWeightedRandomSelector.AddChildNode(bevNode4, 9f);
		BevNode bevNode5 = new AnimalBehavior_Idle(bevNodeWeightedRandomSelector, new Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
		bevNodeWeightedRandomSelector.AddChildNode(bevNode5, 3f);
		BevNode bevNode6 = new AnimalBehavior_Idle(bevNodeWeightedRandomSelector, new Vector2(2.2f, 2.5f), AnimalBehavior_Idle.IdleAnimationType.Eat);
		bevNodeWeightedRandomSelector.AddChildNode(bevNode6, 1f);
	}

	protected override void SpawnFavorParticle()
	{
		MonoInstance<SimpleEffectPool>.instance.CreateSimple(SimpleEffectType.Love, particleSpawnPos);
	}
}
