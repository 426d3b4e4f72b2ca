/// <summary>
/// Asks the player to craft until the package holds itemCount of itemID: Enter shows a centred
/// message and lifts the crafting button and its title by 21 depth, CheckComplete keeps a finger on
/// the crafting button and tests the count, and OnComplete lowers both sprites by 21 and hides
/// message and finger.
/// </summary>
public class TutorialCraft : Tutorial {
    int itemID;
    int itemCount;
    UITutorialMessageEntry messageEntry;

    public TutorialCraft(string description, int itemID, int amount) {
        this.description = description;
        this.itemID = itemID;
        this.itemCount = amount;
    }

    public override void Enter() {
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Center);



        MonoInstance<GameSceneController>.instance.uiPackage.uiTabCrafting.imgCrafting.depth += 21;
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabCrafting.imgCraftingTitle.depth += 21;
    }

    public override bool CheckComplete() {

        if (!MonoInstance<TutorialManager>.instance.imgFinger.gameObject.active) {
            MonoInstance<TutorialManager>.instance.ShowPressFinger(MonoInstance<TutorialManager>.instance.trTutorialPanel.InverseTransformPoint(MonoInstance<GameSceneController>.instance.uiPackage.uiTabCrafting.imgCrafting.transform.position));
        }


        // Items already held count, so with 4 planks required and 4 already in the package the
        // step completes on its first check.
        if (MonoInstance<World>.instance.itemPackage.GetItemCount(itemID) >= itemCount) {
            return true;
        } else {
            return false;
        }
    }

    public override void OnComplete() {
        messageEntry.ShowOver();
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabCrafting.imgCrafting.depth -= 21;
        MonoInstance<GameSceneController>.instance.uiPackage.uiTabCrafting.imgCraftingTitle.depth -= 21;
        MonoInstance<TutorialManager>.instance.HidePressFinger();
    }
}
