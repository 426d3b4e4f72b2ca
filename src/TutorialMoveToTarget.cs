/*
 * Guides the player to a fixed world position given by the caller. Enter shows a mask with a
 * centred cutout and places an indicator light just under the target. Once more than one second
 * has passed with movement still locked, CheckComplete unlocks moving and turning and shows the
 * direction arrow. Each poll turns the arrow toward the target, and the step ends within 2.5
 * units. Unlike the mount variant, completion leaves movement unlocked.
 */
using UnityEngine;

public class TutorialMoveToTarget : Tutorial
{
    private const float TIME_LIMIT = 1;
    private Vector3 targetPosition;
    private float startTime;

    private UITutorialMessageEntry messageEntry;
    
    public TutorialMoveToTarget(Vector3 position)
    {
        this.description = GlobalStringManager.dict["tutorial_move_to_target"];
        this.targetPosition = position;
    }

    public override void Enter()
    {
        messageEntry = GameSceneController.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Small, UIMessage.MessagePosition.Top);
        TutorialManager.instance.objBlackMask.active = true;
        TutorialManager.instance.objCutoutMask.active = true;
        TutorialManager.instance.trCutoutMask.localPosition = Vector3.zero;
        TutorialManager.instance.trCutoutMask.localScale = new Vector3(1.5f, 2.5f, 1.0f);
        TutorialManager.instance.indicateLight.SetActiveRecursively(true);
        // The light is placed 1.5 units below the target point, in the light's parent space.
        TutorialManager.instance.indicateLight.transform.localPosition = targetPosition - new Vector3(0, 1.5f, 0);
        startTime = TimeManager.instance.time;
        
    }

    public override bool CheckComplete()
    {
        // Runs once: after it isMovable is true and the condition no longer holds.
        if (TimeManager.instance.time - startTime > TIME_LIMIT && !TutorialManager.instance.inputHandler.isMovable)
        {
            TutorialManager.instance.objBlackMask.active = false;
            TutorialManager.instance.objCutoutMask.active = false;
            TutorialManager.instance.inputHandler.isRotatable = true;
            TutorialManager.instance.inputHandler.isMovable = true;
            TutorialManager.instance.objIndicateArrow.SetActiveRecursively(true);
            GameSceneController.instance.uiPlaying.joyStick.Show();

            GameSceneController.instance.uiPlaying.buttonMask.active = true;
            GameSceneController.instance.uiPlaying.buttonMask.active = false;
        }
        SetIndicateArrow();
        // The step finishes when the player is strictly within 2.5 units of the target.
        if (Vector3.Distance(targetPosition, World.instance.player.pos) < 2.5f)
        {
            return true;
        }
        return false;
    }

    public override void OnComplete()
    {
        TutorialManager.instance.objBlackMask.active = false;
        TutorialManager.instance.objCutoutMask.active = false;
        // Both the light and the arrow are hidden, but moving and turning stay allowed for the
        // next step.
        TutorialManager.instance.indicateLight.SetActiveRecursively(false);
        TutorialManager.instance.objIndicateArrow.SetActiveRecursively(false);
        messageEntry.ShowOver();
    }


    private void SetIndicateArrow()
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(targetPosition);

        // A target behind the camera gives a negative z; the vector is negated before use.
        if (screenPos.z < 0)
            screenPos *= -1;

        // Width scaling on both axes keeps the aspect, 800 units across the screen; e.g. width
        // 1000 and y 700 against height 600 give (700 - 300) * 0.8 = 320.
        float x = (screenPos.x - (Screen.width / 2)) * 800 / Screen.width;
        float y = (screenPos.y - (Screen.height / 2)) * 800 / Screen.width;
        Vector2 pos = new Vector2(x, y);
        
        float angle = Vector2.Angle(pos, Vector2.up);
        // Vector2.Angle has no sign, so targets to the right get a negative z rotation.
        if (x > 0)
            angle = -angle;

        TutorialManager.instance.trIndicateArrow.rotation = Quaternion.Euler(0, 0, angle);
    }
}
