/*
 * Returns a fixed tint for each dyed wood type and white for any other type. Neither
 * ColorMultiplier overload reads the map, the position or the biome; only the type matters.
 */
using UnityEngine;

// Dyed wood: the wood texture tinted with the block's own colour.
public class BlockColorWood : Block
{
	public BlockColorWood(BlockType type, DiggingType material) : base(type, material) { }

	[System.Obsolete("To avoid data race, directly get color from biome")]
	public override Color ColorMultiplier(Map map, int worldX, int worldY, int worldZ)
	{
		return GetColor(type);
	}

	/// <summary>
	/// Uses the type argument rather than this block's own type.
	/// </summary>
	public override Color ColorMultiplier(Biome biome, BlockType type)
	{
		return GetColor(type);
	}

	private static Color GetColor(BlockType type)
	{
		switch (type)
		{
		case BlockType.YellowWood:
			return new Color(1f, 0.85f, 0.25f);
		case BlockType.RedWood:
			return new Color(0.85f, 0.2f, 0.15f);
		case BlockType.GreenWood:
			return new Color(0.3f, 0.7f, 0.25f);
		case BlockType.BlueWood:
			return new Color(0.25f, 0.4f, 0.9f);
		case BlockType.PurpleWood:
			return new Color(0.6f, 0.3f, 0.8f);
		case BlockType.BlackWood:
			return new Color(0.2f, 0.2f, 0.2f);
		case BlockType.OrangeWood:
			return new Color(1f, 0.55f, 0.15f);
		default:
			return Color.white;
		}
	}
}
