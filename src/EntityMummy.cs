using UnityEngine;

// How to add a new monster type:
// 1. Create a new soruce script file, say "EntityNewMonster.cs", derived from EntityLiving
// 2. Override the AddExtraBevTreeNode() to setup behavior for the new monster.
//    For most monster, use the following behavior code for basic attack pattern:
//      BehaviorTree.BevNode attackNode = new AnimalBehavior_AttackTarget(bevRoot, World.instance.player, new Vector3(attack_range_x, attack_range_y, attack_range_z), hitTime, attackDuration, cooltime);
//    Plese read the AnimalBehavior_AttackTarget's definition for more detail on attack behavior.
//    Besides, you can refer "EntityMummy.cs" "EntityBat.cs" for more detail on how to setup the behavior of a new monster.

public class EntityMummy : EntityLiving 
{
	/// <summary>
	/// bevRoot is a priority selector, so the order of AddChildNode is the priority. Rage attack
	/// comes first, panic and sunlight escape come before the normal attack, and the random node is
	/// the final fallback.
	/// </summary>
	protected override void AddExtraBevTreeNode ()
	{
		// Uses a larger range box than the normal attack below.
		BehaviorTree.BevNode rageAttackNode = new AnimalBehavior_RageAttack(bevRoot, World.instance.player, 
			new Vector3(2f, 6f, 2f), hitTime, attackDuration, cooltime);
		bevRoot.AddChildNode(rageAttackNode);

		BehaviorTree.BevNode escapeNode = new AnimalBehavior_Panic(bevRoot);
		bevRoot.AddChildNode(escapeNode);

		BehaviorTree.BevNode escapeFromLightNode = new AnimalBehavior_EscapeForSunLight(bevRoot);
		bevRoot.AddChildNode(escapeFromLightNode);

        // attack node
		BehaviorTree.BevNode attackNode = new AnimalBehavior_AttackTarget(bevRoot, World.instance.player, 
			new Vector3(1f, 4.5f, 1f), hitTime, attackDuration, cooltime);
		bevRoot.AddChildNode(attackNode);

		BehaviorTree.BevNode coolNode = new AnimalBehavior_CoolDown(bevRoot);
		bevRoot.AddChildNode(coolNode);

		BehaviorTree.BevNode moveNode = new AnimalBehavior_MoveToTarget(bevRoot, null);
		bevRoot.AddChildNode(moveNode);

		//             |
		//           random
		//             |
		//            |--|
		// ---      wander  ---   idle
		//           (2)   <--    (1)
		// ---          |------------

		BehaviorTree.BevNodeWeightedRandomSelector wrs = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(wrs);

		BehaviorTree.BevNode wanderNode = new AnimalBehavior_Wander(wrs, new Vector2(3, 6));
		// The weights 2 to 1 give wander about two thirds of picks and idle one third.
		wrs.AddChildNode(wanderNode, 2);

		BehaviorTree.BevNode idleNode = new AnimalBehavior_Idle(wrs, new Vector2(2, 4), AnimalBehavior_Idle.IdleAnimationType.Idle);
		wrs.AddChildNode(idleNode, 1);	
	}
}
