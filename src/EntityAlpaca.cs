using UnityEngine;

public class EntityAlpaca : EntityLiving
{
	protected override void AddExtraBevTreeNode()
	{
		BehaviorTree.BevNode parent = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(parent);
		BehaviorTree.BevNode bevNode = new BehaviorTree.BevNodeLoopSelector(bevRoot, 3, true);
		bevRoot.AddChildNode(bevNode);
		BehaviorTree.BevNode node = new AnimalBehavior_Escape(bevNode);
		bevNode.AddChildNode(node);
		BehaviorTree.BevNodeWeightedRandomSelector bevNodeWeightedRandomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(bevNodeWeightedRandomSelector);
		BehaviorTree.BevNode node2 = new AnimalBehavior_Wander(bevNodeWeightedRandomSelector, new Vector2(3f, 6f));
		bevNodeWeightedRandomSelector.AddChildNode(node2, 9f);
		BehaviorTree.BevNode node3 = new AnimalBehavior_Idle(bevNodeWeightedRandomSelector, new Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
		bevNodeWeightedRandomSelector.AddChildNode(node3, 3f);
		BehaviorTree.BevNode node4 = new AnimalBehavior_Idle(bevNodeWeightedRandomSelector, new Vector2(1.2f, 1.5f), AnimalBehavior_Idle.IdleAnimationType.Eat);
		bevNodeWeightedRandomSelector.AddChildNode(node4, 1f);
	}

	protected override void SpawnFavorParticle()
	{
		MonoInstance<SimpleEffectPool>.instance.CreateSimple(SimpleEffectType.Love, particleSpawnPos);
	}
}
