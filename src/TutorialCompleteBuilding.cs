/*
 * Tracks a building task over a list of hole cells. Enter shows a message with the stone icon,
 * fills every hole with HintStone and unlocks rotation, movement and interaction, while
 * CheckComplete just returns isCompleted. That flag is set by CheckBuildingComplete when stone is
 * placed, and CheckAndRevert turns a hole back to HintStone and clears its mark.
 */
using System.Collections.Generic;

public class TutorialCompleteBuilding : Tutorial {
	UITutorialMessageEntry messageEntry;
	List<Vector3i> holesPositionList;
	/// <summary>
	/// Parallel to holesPositionList, one false per hole at construction; it is not reset in Enter.
	/// </summary>
	List<bool> holesCompleteList;
	bool isCompleted;

	public TutorialCompleteBuilding (List<Vector3i> holesList)
	{
        description = GlobalStringManager.dict["tutorial_complete_building"];
        this.holesPositionList = holesList;
		holesCompleteList = new List<bool>();
		for (int i = 0; i < holesPositionList.Count; i++) {
			holesCompleteList.Add(false);
		}
	}	

	public override void Enter ()
	{
		messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, MonoInstance<UIItemIconFactory>.instance.spriteNames[Block.stone.blockID]
				, UIMessage.MessagePosition.Top);
        FillHolesWithShadowBlock();

		MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = true;
		MonoInstance<TutorialManager>.instance.inputHandler.isMovable = true;
		MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;

		isCompleted = false;
	}

	public override bool CheckComplete ()
	{
		return isCompleted;
	}

	public override void OnComplete ()
	{
		messageEntry.ShowOver();
	}

	void FillHolesWithShadowBlock ()
	{
        Map map = MonoInstance<World>.instance.map;

		for (int i = 0; i < holesPositionList.Count; i++) {
            map.SetBlockType(holesPositionList[i].x, holesPositionList[i].y, holesPositionList[i].z, BlockType.HintStone);
            // MarkBlockUpdate follows each SetBlockType so the changed cell is flagged for update.
            map.MarkBlockUpdate(holesPositionList[i].x, holesPositionList[i].y, holesPositionList[i].z);
		}
	}

    public void CheckAndRevert(Vector3i position) {
        Map map = MonoInstance<World>.instance.map;

        for (int i = 0; i < holesPositionList.Count; i++) {
            // Each matching hole is reset, but isCompleted is not recomputed here and keeps the
            // value the last CheckBuildingComplete left.
            if (holesPositionList[i] == position) {
                map.SetBlockType(holesPositionList[i].x, holesPositionList[i].y, holesPositionList[i].z, BlockType.HintStone);
                map.MarkBlockUpdate(holesPositionList[i].x, holesPositionList[i].y, holesPositionList[i].z);
                holesCompleteList[i] = false;
            }
        }
    }

	public void CheckBuildingComplete (BlockType blockType, Vector3i position)
	{
		// Only stone placements count; other block types leave isCompleted unchanged.
		if (blockType != BlockType.Stone) {
			return;
		}

		// The flag is recomputed over all holes: with four holes and three marked, stone at the
		// fourth marks it and no false entry remains, so it becomes true. Stone outside the holes
		// only re-evaluates existing marks.
		isCompleted = true;
		for (int i = 0; i < holesPositionList.Count; i++) {
            if (holesPositionList[i]==position) {
				holesCompleteList[i] = true;
			}
			if (!holesCompleteList[i]) {
                isCompleted = false;
			}
		}
	}
}
