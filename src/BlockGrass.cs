using UnityEngine;

// Tall grass: cutting it now and then gives a wheat seed (always, while a tutorial asks for it).
public class BlockGrass : BlockFlower
{
	const int SEED_PROBABILITY = 6;

	public BlockGrass(BlockType type) : base(type) { }

	public override int GetDropItem(int metaData)
	{
		bool fullDrop = MonoInstance<World>.instance.isTutorial && MonoInstance<TutorialManager>.instance.fullDropProbability;
		if (!fullDrop && Random.Range(0, SEED_PROBABILITY) != 0)
		{
			return -1;
		}
		return Block.wheat.blockID;
	}
}
