/*
 * A step inside the portal screen asking the player to pick the dungeon tab. Enter raises the tab
 * and its title by 24 depth. Polling keeps a pressing finger on the tab, and the step ends when
 * the portal screen reports Dungeon as its current type.
 */
using UnityEngine;

public class TutorialOpenDungeon : Tutorial
{
    private UITutorialMessageEntry messageEntry;
    
    public TutorialOpenDungeon(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        // A relative raise, undone by the matching -24 in OnComplete, keeps whatever depth the
        // widgets had before.
        GameSceneController.instance.uiPortal.imgTabDungeon.depth += 24;
        GameSceneController.instance.uiPortal.imgDungeonTitle.depth += 24;
    }

    public override bool CheckComplete()
    {
        if(!TutorialManager.instance.imgFinger.gameObject.active)
        {
            TutorialManager.instance.ShowPressFinger(TutorialManager.instance.trTutorialPanel.InverseTransformPoint(GameSceneController.instance.uiPortal.imgTabDungeon.transform.position));
        }

        // Selecting the tab by any means counts.
        if(GameSceneController.instance.uiPortal.GetCurrentPortalType() == PortalType.Dungeon)
        {
            return true;
        }
        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        GameSceneController.instance.uiPortal.imgTabDungeon.depth -= 24;
        GameSceneController.instance.uiPortal.imgDungeonTitle.depth -= 24;
        // The list panel is rebuilt after the depths are lowered, so the draw order updates.
        GameSceneController.instance.uiPortal.portalList.GetComponent<UIPanel>().RebuildAllDrawCalls();
        TutorialManager.instance.HidePressFinger();
    }
}
