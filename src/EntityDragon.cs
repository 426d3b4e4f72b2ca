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
		isGravity = false;
	}

	protected override void AddExtraBevTreeNode()
	{
		BevNodeLoopSelector bevNodeLoopSelector = new BehaviorTree.BevNodeLoopSelector(bevRoot, 3, true);
		bevRoot.AddChildNode(bevNodeLoopSelector);
		BevNode bevNode = new AnimalBehavior_DragonAttackTarget(bevNodeLoopSelector, magicSpawnPosition, hitTime, attackDuration, cooltime);
		bevNodeLoopSelector.AddChildNode(bevNode);
		BevNodeWeightedRandomSelector bevNodeWeightedRandomSelector = new BehaviorTree.BevNodeWeightedRandomSelector(bevRoot);
		bevRoot.AddChildNode(bevNodeWeightedRandomSelector);
		BevNode bevNode2 = new AnimalBehavior_Fly(bevNodeWeightedRandomSelector, FlyType.Fly, new Vector2(3f, 6f), new Vector2(35f, 50f));
		bevNodeWeightedRandomSelector.AddChildNode(bevNode2, 2f);
		BevNode bevNode3 = new AnimalBehavior_Fly(bevNodeWeightedRandomSelector, FlyType.Glide, new Vector2(4f, 6f), new Vector2(35f, 50f));
		bevNodeWeightedRandomSelector.AddChildNode(bevNode3, 1f);
	}

	public override void DropItems()
	{
		if (MonoInstance<World>.instance.bossDungeonInfo == null || MonoInstance<World>.instance.bossDungeonInfo.coinRewards <= 0)
			return;

		GlobalData.coins += MonoInstance<World>.instance.bossDungeonInfo.coinRewards;

		MonoInstance<GameSceneController>.instance.uiPlaying.RefreshMoney();

		GlobalDataFile.SaveData();
	}

	public override void MoveEntity(float x, float y, float z)
	{
		aabb.Offset(x, y, z);
		nextPosition = aabb.getPos();
		PushEntity(x, y, z);
	}
}
