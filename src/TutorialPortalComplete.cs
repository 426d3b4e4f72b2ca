/*
 * Step that asks the player to fill a list of holes with portal base blocks. Enter marks each hole
 * in the map as a hint block and frees rotation, movement and interaction. CheckBuildingComplete
 * records a correct placement, CheckAndRevert puts the hint back when a hole changes, and the step
 * is complete once every hole is recorded as filled. The position list and the flag list share
 * indices.
 */
using System.Collections.Generic;

public class TutorialPortalComplete : Tutorial
{
    UITutorialMessageEntry messageEntry;
    List<Vector3i> holesPositionList;
    List<bool> holesCompleteList;

    /// <summary>
    /// One false flag per hole; with an empty list CheckComplete is true at once.
    /// </summary>
    public TutorialPortalComplete(List<Vector3i> holesList)
    {
        description = GlobalStringManager.dict["tutorial_complete_portal"];
        this.holesPositionList = holesList;
        holesCompleteList = new List<bool>();
        for (int i = 0; i < holesPositionList.Count; i++)
        {
            holesCompleteList.Add(false);
        }
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, MonoInstance<UIItemIconFactory>.instance.spriteNames[Block.portalBase.blockID], UIMessage.MessagePosition.Top);
        Map map = MonoInstance<World>.instance.map;
        for (int i = 0; i < holesPositionList.Count; i++)
        {
            map.SetBlockType(holesPositionList[i].x, holesPositionList[i].y, holesPositionList[i].z, BlockType.HintPortalBase);
            map.MarkBlockUpdate(holesPositionList[i].x, holesPositionList[i].y, holesPositionList[i].z);
        }

        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
    }

    public override bool CheckComplete()
    {
        return !holesCompleteList.Contains(false);
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
    }

    /// <summary>
    /// Positions that are not holes are ignored; for a hole, the hint block comes back and its flag
    /// is cleared.
    /// </summary>
    public void CheckAndRevert(Vector3i position)
    {
        Map map = MonoInstance<World>.instance.map;
        int i = holesPositionList.IndexOf(position);
        if (i >= 0)
        {
            map.SetBlockType(position.x, position.y, position.z, BlockType.HintPortalBase);
            map.MarkBlockUpdate(position.x, position.y, position.z);
            holesCompleteList[i] = false;
        }
    }

    // only a portal base block in one of the holes may be placed.
    public bool CheckBuildingComplete(BlockType blockType, Vector3i position)
    {
        // Example: a PortalBase placed at the second hole sets flag 1 and returns true; any other
        // block type returns false.
        int i = holesPositionList.IndexOf(position);
        if (blockType != BlockType.PortalBase || i < 0)
        {
            return false;
        }
        holesCompleteList[i] = true;
        return true;
    }
}
