/*
 * Guides the player to pick one item in the chest window. Enter shows a message, finds the chest
 * entry for itemID and raises its depth. CheckComplete keeps a finger on that entry and finishes
 * once the chest's current selection is the same entry. OnComplete hides the message and finger
 * and resets the entry's depth. Later calls use the entry found in Enter, so Enter must run first.
 */
using UnityEngine;

public class TutorialSelectItemInChest : Tutorial
{
    public int itemID;
    UITutorialMessageEntry messageEntry;
    NewUIItemPackageEntry itemEntry;

    public TutorialSelectItemInChest(string description, int itemID)
    {
        this.description = description;
        this.itemID = itemID;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);
        MonoInstance<GameSceneController>.instance.uiChest.buttonMask.active = true;
        itemEntry = MonoInstance<GameSceneController>.instance.uiChest.uiChestPackage.GetItemEntry(itemID);
        // GetItemEntry may return null; then no depth change or finger is applied, and OnComplete
        // skips the reset too.
        if (itemEntry != null)
        {
            itemEntry.SetDepthUp();
        }
    }

    public override bool CheckComplete()
    {
        // The finger is shown again only when it is hidden, so repeated checks do not keep
        // re-placing it.
        if (itemEntry != null && !MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(itemEntry.transform.position));
        }

        int selectID = MonoInstance<GameSceneController>.instance.uiChest.uiChestPackage.currentSelect;
        // Negative selection values are rejected before indexing itemEntrys, and the match is by
        // entry reference rather than by item ID.
        if (selectID >= 0 && itemEntry == MonoInstance<GameSceneController>.instance.uiChest.uiChestPackage.itemEntrys[selectID])
        {
            return true;
        }

        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = false;
        if (itemEntry != null)
        {
            itemEntry.ResetDepth();
        }
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
