/*
 * A hostile creature's behavior tree. Children are added in this order: panic, sunlight escape,
 * magic attack, cool down and move to target. Last comes a weighted random choice between wander
 * (weight 2) and idle (weight 1).
 */
using UnityEngine;
using BehaviorTree;

public class EntityHag : EntityLiving
{
	protected override void AddExtraBevTreeNode()
	{
		BevNode panic = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(panic);
		bevRoot.AddChildNode(new AnimalBehavior_EscapeForSunLight(bevRoot));
		// The magic attack gets a null target and only attackDuration and cooltime, with no
		// hitTime.
		BevNode magicAttackTarget = new AnimalBehavior_MagicAttackTarget(bevRoot, null, attackDuration, cooltime);
		bevRoot.AddChildNode(magicAttackTarget);
		BevNode coolDown = new AnimalBehavior_CoolDown(bevRoot);
		bevRoot.AddChildNode(coolDown);
		// Move-to-target is also given a null target.
		BevNode moveToTarget = new AnimalBehavior_MoveToTarget(bevRoot, null);
		bevRoot.AddChildNode(moveToTarget);
		BevNodeWeightedRandomSelector randomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(randomSelector);
		BevNode wander = new AnimalBehavior_Wander(randomSelector, new Vector2(3f, 6f));
		randomSelector.AddChildNode(wander, 2f);
		BevNode idle = new AnimalBehavior_Idle(randomSelector, new Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
		randomSelector.AddChildNode(idle, 1f);
	}
}
