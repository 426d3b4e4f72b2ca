using UnityEngine;
using BehaviorTree;

public class EntityHag : EntityLiving
{
	protected override void AddExtraBevTreeNode()
	{
		BevNode bevNode = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(bevNode);
		bevRoot.AddChildNode(new AnimalBehavior_EscapeForSunLight(bevRoot));
		BevNode bevNode2 = new AnimalBehavior_MagicAttackTarget(bevRoot, null, attackDuration, cooltime);
		bevRoot.AddChildNode(bevNode2);
		BevNode bevNode3 = new AnimalBehavior_CoolDown(bevRoot);
		bevRoot.AddChildNode(bevNode3);
		BevNode bevNode4 = new AnimalBehavior_MoveToTarget(bevRoot, null);
		bevRoot.AddChildNode(bevNode4);
		BevNodeWeightedRandomSelector bevNodeWeightedRandomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(bevNodeWeightedRandomSelector);
		BevNode bevNode5 = new AnimalBehavior_Wander(bevNodeWeightedRandomSelector, new Vector2(3f, 6f));
		bevNodeWeightedRandomSelector.AddChildNode(bevNode5, 2f);
		BevNode bevNode6 = new AnimalBehavior_Idle(bevNodeWeightedRandomSelector, new Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
		bevNodeWeightedRandomSelector.AddChildNode(bevNode6, 1f);
	}
}
