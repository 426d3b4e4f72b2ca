/*
 * A step that points at the crafting tab inside the package screen. Enter turns on the button mask
 * and raises the tab image and its title to fixed depths, keeping their old depths. Each poll
 * shows the finger on the tab if it is hidden, and the step ends once the crafting tab content is
 * active, when the depths are put back.
 */
using UnityEngine;

public class TutorialOpenCraft : Tutorial
{
    private int                     originCraftBtDepth;
    private int                     originCraftTitleDepth;

    UITutorialMessageEntry          messageEntry;

    public TutorialOpenCraft()
    {
        this.description = GlobalStringManager.dict["tutorial_open_craft"];
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        GameSceneController.instance.uiPackage.buttonMask.active = true;

        // Saved so OnComplete can restore the exact original depths.
        originCraftBtDepth = GameSceneController.instance.uiPackage.imgCrafting.depth;
        originCraftTitleDepth = GameSceneController.instance.uiPackage.imgCraftingTitle.depth;
        GameSceneController.instance.uiPackage.imgCrafting.depth = 21;
        GameSceneController.instance.uiPackage.imgCraftingTitle.depth = 23;
        // The panel's draw calls are rebuilt so the new depths take effect at once.
        GameSceneController.instance.uiPackage.uiPanelPackage.RebuildAllDrawCalls();
    }

    public override bool CheckComplete()
    {
        // The finger is placed while polling, so if something hides it, it comes back on the next
        // frame.
        if(!TutorialManager.instance.imgFinger.gameObject.active)
        {
            TutorialManager.instance.ShowPressFinger(TutorialManager.instance.trTutorialPanel.InverseTransformPoint(GameSceneController.instance.uiPackage.imgCrafting.transform.position));
        }

        if (GameSceneController.instance.uiPackage.uiTabCrafting.gameObject.active)
        {
            return true;
        }
        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();

        // Only the depths are restored; the finger is hidden through the manager.
        GameSceneController.instance.uiPackage.imgCrafting.depth = originCraftBtDepth;
        GameSceneController.instance.uiPackage.imgCraftingTitle.depth = originCraftTitleDepth;

        TutorialManager.instance.HidePressFinger();
    }
}
