/*
 * A step in the converter screen asking the player to open the fuel list. Enter lifts the
 * converter's fuel lock. Each poll shows the finger on the fuel button if it is hidden, and the
 * step completes once the fuel list dialog is active.
 */
using UnityEngine;

public class TutorialOpenFuelDialog : Tutorial
{
    private UITutorialMessageEntry messageEntry;
    
    public TutorialOpenFuelDialog(string description)
    {
        this.description = description;
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Center);
        // Fuel is allowed only while this step is running; OnComplete sets the lock again.
        GameSceneController.instance.uiConverter.forbidFuel = false;
    }

    public override bool CheckComplete()
    {
        // Placed while polling, so the finger follows the button's current position and comes back
        // if hidden.
        if(!TutorialManager.instance.imgFinger.gameObject.active)
            TutorialManager.instance.ShowPressFinger(TutorialManager.instance.trTutorialPanel.InverseTransformPoint(GameSceneController.instance.uiConverter.imgFuelButton.transform.position));
        if (GameSceneController.instance.uiConverter.ojDialogFuelList.active)
        {
            return true;
        }
        return false;
    }

    public override void OnComplete()
    {
        messageEntry.ShowOver();
        // Locks fuel again once the dialog has been opened.
        GameSceneController.instance.uiConverter.forbidFuel = true;
        TutorialManager.instance.HidePressFinger();
    }
}
