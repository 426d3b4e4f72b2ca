/*
 * Makes the player pick up dropped items until the package holds itemCount of itemID. Enter
 * enables rotation and movement, shows the joystick and a black mask; after 0.9 s CheckComplete
 * opens a cutout in that mask over the position FallObjectController gives for the item, and the
 * first touch or click removes both masks. OnComplete stops the player's movement and closes the
 * message.
 */
using UnityEngine;

public class TutorialCollect : Tutorial {
    int itemID;
    int itemCount;
    UITutorialMessageEntry messageEntry;
    float startTime;

    public TutorialCollect(string description, int itemID, int amount) {
        this.description = description;
        this.itemID = itemID;
        this.itemCount = amount;
    }

    public override void Enter() {

        messageEntry = MonoInstance<GameSceneController>.instance.uiMessage.ShowMessage(description, UIMessage.MessageSize.Medium, UIMessage.MessagePosition.Top);
        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = true;



	    MonoInstance<GameSceneController>.instance.uiPlaying.joyStick.Show();
        MonoInstance<TutorialManager>.instance.objBlackMask.active = true;
        MonoInstance<TutorialManager>.instance.trCutoutMask.localScale = Vector3.one;
        // buttonMask is switched on and at once off, leaving it inactive.
        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = true;
        MonoInstance<GameSceneController>.instance.uiPlaying.buttonMask.active = false;

        startTime = MonoInstance<TimeManager>.instance.time;
    }


    public override bool CheckComplete() {

        // At exactly 0.9 s neither this check nor the next passes, so that call only tests input
        // and the item count.
        if (MonoInstance<TimeManager>.instance.time - startTime < 0.9f) {
            return false;
        }

        if (MonoInstance<TimeManager>.instance.time - startTime > 0.9f) {
            // The cutout is placed once: it is set only while the black mask is on and the cutout
            // off, and the first touch turns both off.
            if (MonoInstance<TutorialManager>.instance.objBlackMask.active && !MonoInstance<TutorialManager>.instance.objCutoutMask.active) {
                MonoInstance<TutorialManager>.instance.objCutoutMask.active = true;
                Vector3 worldPosition = MonoInstance<FallObjectController>.instance.GetTargetPosition(itemID);
                // A zero vector from GetTargetPosition centres the cutout instead of projecting a
                // world point.
                if (worldPosition == Vector3.zero) {
                    MonoInstance<TutorialManager>.instance.trCutoutMask.localPosition = Vector3.zero;
                } else {
                    worldPosition.y += 0.1f;
                    Vector3 point = Camera.main.WorldToScreenPoint(worldPosition);
                    // A negative z means the point lies behind the camera; negating the whole
                    // vector flips x and y as well as z.
                    if (point.z < 0) {
                        point *= -1;
                    }
                    // Converts pixels to a UI space 800 units wide with the origin at screen
                    // centre; both axes divide by width. On 1600x900 a point at (1200, 600) gives
                    // x (1200-800)*0.5 = 200 and y (600-450)*0.5 = 75.
                    MonoInstance<TutorialManager>.instance.trCutoutMask.localPosition = new Vector3((point.x - Screen.width / 2) * 800.0f / Screen.width,
                                                                      (point.y - Screen.height / 2) * 800.0f / Screen.width, MonoInstance<TutorialManager>.instance.trCutoutMask.localPosition.z);
                }
            }
        }
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {
            MonoInstance<TutorialManager>.instance.objBlackMask.active = false;
            MonoInstance<TutorialManager>.instance.objCutoutMask.active = false;
        }

        // Uses >=, so items already in the package count toward the target.
        if (MonoInstance<World>.instance.itemPackage.GetItemCount(itemID) >= itemCount) {
            return true;
        } else {
            return false;
        }
    }

    public override void OnComplete() {
        // Rotation and movement stay enabled after this step.
        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = true;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = true;
        MonoInstance<TutorialManager>.instance.objBlackMask.active = false;
        MonoInstance<TutorialManager>.instance.objCutoutMask.active = false;
        MonoInstance<World>.instance.player.StopMove();
        messageEntry.ShowOver();
    }
}
