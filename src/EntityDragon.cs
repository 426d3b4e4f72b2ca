/*
 * A flying boss that switches off gravity at start. Its tree runs a dragon attack inside a loop
 * selector, then picks fly or glide by weight. On death it pays coins from the boss dungeon info
 * instead of dropping items, and its movement shifts its box with no collision clipping.
 */
using BehaviorTree;
using UnityEngine;
using Random = UnityEngine.Random;

public class EntityDragon : EntityBoss
{
	public Transform magicSpawnPosition;

	public EntityDragon()
	{
	}

	protected override void StartInternal()
	{
		base.StartInternal();
		// Gravity is turned off after the base start, so it overrides anything the base sets.
		isGravity = false;
	}

	protected override void AddExtraBevTreeNode()
	{
		BevNodeLoopSelector loopSelector = new BehaviorTree.BevNodeLoopSelector(bevRoot, 3, true);
		bevRoot.AddChildNode(loopSelector);
		// The attack uses magicSpawnPosition, which must be assigned before the tree is built.
		BevNode dragonAttackTarget = new AnimalBehavior_DragonAttackTarget(loopSelector, magicSpawnPosition, hitTime, attackDuration, cooltime);
		loopSelector.AddChildNode(dragonAttackTarget);
		BevNodeWeightedRandomSelector randomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(randomSelector);
		BevNode fly = new AnimalBehavior_Fly(randomSelector, FlyType.Fly, new Vector2(3f, 6f), new Vector2(35f, 50f));
		// Fly and glide share the (35, 50) range; weights of 2 and 1 favour fly.
		randomSelector.AddChildNode(fly, 2f);
		BevNode glide = new AnimalBehavior_Fly(randomSelector, FlyType.Glide, new Vector2(4f, 6f), new Vector2(35f, 50f));
		randomSelector.AddChildNode(glide, 1f);
	}

	public override void DropItems()
	{
		// No reward when there is no dungeon info or its coin reward is zero or less; otherwise
		// coins are added, the money display refreshed, and the data saved.
		if (MonoInstance<World>.instance.bossDungeonInfo == null || MonoInstance<World>.instance.bossDungeonInfo.coinRewards <= 0)
			return;

		GlobalData.coins += MonoInstance<World>.instance.bossDungeonInfo.coinRewards;

		MonoInstance<GameSceneController>.instance.uiPlaying.RefreshMoney();

		GlobalDataFile.SaveData();
	}

	public override void MoveEntity(float x, float y, float z)
	{
		// Moves the box by the full requested offset without checking blocks, then calls
		// PushEntity with the same offset.
		aabb.Offset(x, y, z);
		nextPosition = aabb.getPos();
		PushEntity(x, y, z);
	}
}
