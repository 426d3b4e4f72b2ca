/*
 * Has the player move items from a chest into their package. Enter shows a message and raises an
 * empty slot returned by the chest's player-package panel. CheckComplete points the finger at that
 * slot and completes when the world package holds at least the given amount of itemID. OnComplete
 * hides the message and finger and resets the slot's depth.
 */
using UnityEngine;

public class TutorialSwapItemToPackage : Tutorial
{
    int itemID;
    int itemCount;
    UITutorialMessageEntry messageEntry;
    NewUIItemPackageEntry itemEntry;

    public TutorialSwapItemToPackage(string description, int itemID, int amount)
    {
        this.description = description;
        this.itemID = itemID;
        this.itemCount = amount;
    }

    public override void Enter()
    {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        itemEntry = MonoInstance<GameSceneController>.instance.uiChest.uiChestPlayerPackage.GetEmptyEntry();
        if (itemEntry != null)
        {
            itemEntry.SetDepthUp();
        }
    }

    public override bool CheckComplete()
    {
        if (itemEntry != null && !MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active)
        {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(itemEntry.transform.position));
        }

        // Completion counts the package contents themselves, so items already held before the step
        // count toward the amount.
        if (MonoInstance<World>.instance.itemPackage.GetItemCount(itemID) >= itemCount)
        {
            return true;
        }

        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        if (itemEntry != null)
        {
            itemEntry.ResetDepth();
        }
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
