// The finger presses at the centre of the screen, as for opening a chest, until a block of the type is placed.
public class TutorialPlaceBlock : TutorialOpenChest
{
    BlockType targetBlockType;

    public TutorialPlaceBlock(string description, BlockType blockType)
        : base(description)
    {
        this.targetBlockType = blockType;
    }

    public override void Enter()
    {
        MonoInstance<TutorialManager>.instance.ClearPlacedBlockList();
        base.Enter();
    }

    public override bool CheckComplete()
    {
        return MonoInstance<TutorialManager>.instance.CheckPlacedBlock(targetBlockType);
    }
}
