using UnityEngine;

// The portal of the boss stage: tapping it opens the portal panel of the boss stage.
public class BlockPortalBoss : Block
{
	public BlockPortalBoss(BlockType type) : base(type) { }

	public override bool OnHit(AABB hitAABB)
	{
		MonoInstance<GameSceneController>.instance.ShowPortalBossInterface();
		return true;
	}
}
