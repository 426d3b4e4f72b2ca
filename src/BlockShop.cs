using UnityEngine;

// The shop counter of the base camp: tapping it opens the shop panel in place of the playing panel, as the
// other panels open (GameSceneController.Show*Interface).
public class BlockShop : Block
{
	public BlockShop(BlockType type) : base(type) { }

	public override bool OnHit(AABB hitAABB)
	{
		GameSceneController gameScene = MonoInstance<GameSceneController>.instance;
		if (gameScene.uiPlaying.gameObject.active && !gameScene.uiShop.gameObject.active)
		{
			gameScene.uiPlaying.Hide();
			gameScene.uiShop.Show();
		}
		return true;
	}
}
