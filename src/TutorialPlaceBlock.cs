using UnityEngine;

public class TutorialPlaceBlock : Tutorial
{
    BlockType targetBlockType;
    UITutorialMessageEntry messageEntry;

    public TutorialPlaceBlock(string description, BlockType blockType)
    {
        this.description = description;
        this.targetBlockType = blockType;
    }

    public override void Enter()
    {
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);

        MonoInstance<TutorialManager>.instance.ClearPlacedBlockList();
        MonoInstance<TutorialManager>.instance.imgFinger.active = true;
        MonoInstance<TutorialManager>.instance.imgFinger.transform.localPosition = Vector3.zero;
        MonoInstance<TutorialManager>.instance.PlayAnimation("fingerPress");
    }

    public override bool CheckComplete()
    {
        return MonoInstance<TutorialManager>.instance.CheckPlacedBlock(targetBlockType);
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        MonoInstance<TutorialManager>.instance.imgFinger.active = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        MonoInstance<TutorialManager>.instance.StopAnimation();
    }
}
