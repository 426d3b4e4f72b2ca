/*
 * Has the player dig stone up to a count. Enter shows the pickaxe message and the joystick,
 * enables rotation, movement and interaction, and sets itemID to the stone block's ID.
 * CheckComplete shows the short package bar once a stone is held and completes when the package
 * holds itemCount stones. OnComplete hides the message, deactivates the forbid planes and turns a
 * range of blocks to air.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialStoneCollect : Tutorial
{
    UITutorialMessageEntry messageEntry;
    int itemID;
    int itemCount;
    bool isShowPackage;

    public TutorialStoneCollect(int count)
    {
        description = string.Format(GlobalStringManager.dict["tutorial_collect_stone"], count);
        itemCount = count;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, MonoInstance<UIItemIconFactory>.instance.spriteNames[Item.darkIronPickaxe.id], UIMessage.MessagePosition.Top);
        MonoInstance<GameSceneController>.instance.uiPlaying.joyStick.Show();

        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;

        // itemID is set only here, so CheckComplete depends on Enter having run.
        itemID = Block.stone.blockID;

        isShowPackage = false;
        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = true;
        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = false;
    }

    public override bool CheckComplete()
    {
        // isShowPackage makes this branch run once, on the first check with at least one stone.
        if (!isShowPackage && MonoInstance<World>.instance.itemPackage.GetItemCount(itemID) > 0)
        {
            MonoInstance<GameSceneController>.instance.uiPlaying.ShowShortPackage();
            MonoInstance<GameSceneController>.instance.uiPlaying.imgPackage.gameObject.active = false;
            isShowPackage = true;
        }

        if (MonoInstance<World>.instance.itemPackage.GetItemCount(itemID) >= itemCount)
        {
            return true;
        }
        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();

        List<GameObject> forbidPlaneList = MonoInstance<TutorialManager>.instance.forbidPlaneList;
        for (int i = 0; i < forbidPlaneList.Count; i++)
        {
            forbidPlaneList[i].SetActiveRecursively(false);
        }
        // The loops cover i from 46 to 91 and j from 33 to 120, with the third argument fixed at
        // 64: 46 × 88 = 4048 blocks.
        for (int i = 46; i <= 91; i++)
        {
            for (int j = 33; j <= 120; j++)
            {
                MonoInstance<World>.instance.map.SetBlockType(i, j, 64, BlockType.Air);
            }
        }
    }
}
