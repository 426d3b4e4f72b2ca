using UnityEngine;

public class TutorialPlough : Tutorial
{
    UITutorialMessageEntry messageEntry;

    public TutorialPlough(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = true;
        MonoInstance<TutorialManager>.instance.IsPloughed = false;
        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);

        MonoInstance<TutorialManager>.instance.imgFinger.active = true;
        MonoInstance<TutorialManager>.instance.imgFinger.transform.localPosition = Vector3.zero;
        MonoInstance<TutorialManager>.instance.PlayAnimation("fingerPress");
    }

    public override bool CheckComplete()
    {
        return MonoInstance<TutorialManager>.instance.IsPloughed;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        MonoInstance<TutorialManager>.instance.imgFinger.active = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;
        MonoInstance<TutorialManager>.instance.StopAnimation();
    }
}
