using UnityEngine;

// Tapping the crafting table opens the crafting panel.
public class BlockCraftingTable : Block
{
	public BlockCraftingTable(BlockType type, DiggingType material) : base(type, material) { }

	public override bool OnHit(AABB hitAABB)
	{
		MonoInstance<GameSceneController>.instance.ShowCraftingInterface();
		return true;
	}
}
