/// <summary>
/// Step that asks the player to place the portal core at one position. Enter marks that position as
/// a hint portal block, frees rotation, movement and interaction, and clears the completed flag.
/// CheckBuildingComplete sets the flag on a correct placement, and CheckAndRevert clears it and
/// restores the hint when that position changes; CheckComplete only reads the flag.
/// </summary>
public class TutorialPortalCoreComplete : Tutorial
{
    UITutorialMessageEntry messageEntry;
    Vector3i corePosition;
    bool isCompleted;

    public TutorialPortalCoreComplete(Vector3i position)
    {
        description = GlobalStringManager.dict["tutorial_complete_portal_core"];
        this.corePosition = position;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, MonoInstance<UIItemIconFactory>.instance.spriteNames[Block.portal.blockID], UIMessage.MessagePosition.Top);
        Map map = MonoInstance<World>.instance.map;
        map.SetBlockType(corePosition.x, corePosition.y, corePosition.z, BlockType.HintPortal);
        map.MarkBlockUpdate(corePosition.x, corePosition.y, corePosition.z);

        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
        isCompleted = false;
    }

    public override bool CheckComplete()
    {
        return isCompleted;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
    }

    public void CheckAndRevert(Vector3i position)
    {
        // Any other position leaves the map and the flag alone.
        if (position == corePosition)
        {
            Map map = MonoInstance<World>.instance.map;
            map.SetBlockType(corePosition.x, corePosition.y, corePosition.z, BlockType.HintPortal);
            map.MarkBlockUpdate(corePosition.x, corePosition.y, corePosition.z);
            isCompleted = false;
        }
    }

    // only the portal core, in its hole, may be placed.
    public bool CheckBuildingComplete(BlockType blockType, Vector3i position)
    {
        // Only a Portal block at the core position returns true, the one case that marks the step
        // done.
        if (blockType != BlockType.Portal || position != corePosition)
        {
            return false;
        }
        isCompleted = true;
        return true;
    }
}
