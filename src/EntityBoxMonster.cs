/*
 * A hostile creature's behavior tree. Children are added to bevRoot in this order: rage attack,
 * panic, sunlight escape, attack, cool down and move to target. Last comes a weighted random
 * choice between wandering and idling.
 */
using BehaviorTree;
using UnityEngine;

public class EntityBoxMonster : EntityLiving
{
	protected override void AddExtraBevTreeNode()
	{
		// Both attacks target the world player and share hitTime, attackDuration and cooltime; the
		// rage attack gets (0.5, 6.5, 0.5), larger on each axis than the (0.4, 6, 0.4) given to
		// the plain attack.
		BevNode rageAttack = new AnimalBehavior_RageAttack(bevRoot, MonoInstance<World>.instance.player, new Vector3(0.5f, 6.5f, 0.5f), hitTime, attackDuration, cooltime);
		bevRoot.AddChildNode(rageAttack);
		BevNode panic = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(panic);
		bevRoot.AddChildNode(new AnimalBehavior_EscapeForSunLight_Box(bevRoot));
		BevNode attackTarget = new AnimalBehavior_AttackTarget(bevRoot, MonoInstance<World>.instance.player, new Vector3(0.4f, 6f, 0.4f), hitTime, attackDuration, cooltime);
		bevRoot.AddChildNode(attackTarget);
		BevNode coolDown = new AnimalBehavior_CoolDown(bevRoot);
		bevRoot.AddChildNode(coolDown);
		// The move-to-target node is built with a null target.
		BevNode moveToTarget = new AnimalBehavior_MoveToTarget_Box(bevRoot, null);
		bevRoot.AddChildNode(moveToTarget);
		BevNodeWeightedRandomSelector randomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(randomSelector);
		BevNode wander = new AnimalBehavior_Wander_Box(randomSelector, new Vector2(3f, 6f));
		// With weights 2 and 1, wander carries twice the weight of idle.
		randomSelector.AddChildNode(wander, 2f);
		BevNode idle = new AnimalBehavior_Idle(randomSelector, new Vector2(2f, 4f), AnimalBehavior_Idle.IdleAnimationType.Idle);
		randomSelector.AddChildNode(idle, 1f);
	}
}
