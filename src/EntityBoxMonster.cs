using BehaviorTree;
using UnityEngine;

public class EntityBoxMonster : EntityLiving
{
	protected override void AddExtraBevTreeNode()
	{
		BevNode bevNode = new AnimalBehavior_RageAttack(bevRoot, MonoInstance<World>.instance.player, new Vector3(0.5f, 6.5f, 0.5f), hitTime, attackDuration, cooltime);
		bevRoot.AddChildNode(bevNode);
		BevNode bevNode2 = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(bevNode2);
		bevRoot.AddChildNode(new AnimalBehavior_EscapeForSunLight_Box(bevRoot));
		BevNode bevNode3 = new AnimalBehavior_AttackTarget(bevRoot, MonoInstance<World>.instance.player, new Vector3(0.4f, 6f, 0.4f), hitTime, attackDuration, cooltime);
		bevRoot.AddChildNode(bevNode3);
		BevNode bevNode4 = new AnimalBehavior_CoolDown(bevRoot);
		bevRoot.AddChildNode(bevNode4);
		BevNode bevNode5 = new AnimalBehavior_MoveToTarget_Box(bevRoot, null);
		bevRoot.AddChildNode(bevNode5);
		BevNodeWeightedRandomSelector bevNodeWeightedRandomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(bevNodeWeightedRandomSelector);
		BevNode bevNode6 = new AnimalBehavior_Wander_Box(bevNodeWeightedRandomSelector, new Vector2(3f, 6f));
		bevNodeWeightedRandomSelector.AddChildNode(bevNode6, 2f);
		BevNode bevNode7 = new AnimalBehavior_Idle(bevNodeWeightedRandomSelector, new Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
		bevNodeWeightedRandomSelector.AddChildNode(bevNode7, 1f);
	}
}
