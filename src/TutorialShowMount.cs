/*
 * Turns the player's view toward a creature to be tamed. Enter disables rotation, movement and
 * interaction, and picks the creature by entityID only if TutorialManager holds none yet. It aims
 * at the middle of the creature's height, stops the creature and the player, and computes the
 * camera-to-target rotation. CheckComplete eases the player's rotation toward that target on each
 * call and completes once within one degree. OnComplete snaps to the exact rotation.
 */
using UnityEngine;

public class TutorialShowMount : Tutorial
{
    int entityID;
    Vector3 targetPosition;
    Quaternion targetRotation;
    private float startTime;

    public TutorialShowMount(int id)
    {
        this.entityID = id;
    }

    public override void Enter()
    {
        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;

        // A creature already stored in TutorialManager takes precedence over entityID, and the
        // stored one is what TutorialTame later checks for taming.
        if (MonoInstance<TutorialManager>.instance.entityToBeTamed == null)
        {
            MonoInstance<TutorialManager>.instance.entityToBeTamed = MonoInstance<AnimalCreator>.instance.GetTargetEntity(entityID);
        }
        targetPosition = MonoInstance<TutorialManager>.instance.entityToBeTamed.pos;
        targetPosition.y += MonoInstance<TutorialManager>.instance.entityToBeTamed.Height / 2;
        MonoInstance<TutorialManager>.instance.entityToBeTamed.StopAllAction(true);

        startTime = MonoInstance<TimeManager>.instance.time;
        MonoInstance<World>.instance.player.StopMove();

        Vector3 camPosition = MonoInstance<World>.instance.player.trCamera.position;
        Vector3 rayDir = targetPosition - camPosition;
        targetRotation = Quaternion.LookRotation(rayDir);
    }

    public override bool CheckComplete()
    {
        if (Quaternion.Angle(MonoInstance<World>.instance.player.GetRotation(), targetRotation) < 1)
        {
            return true;
        }

        MonoInstance<World>.instance.player.SetRotation(Quaternion.Lerp(MonoInstance<World>.instance.player.GetRotation(), targetRotation, (MonoInstance<TimeManager>.instance.time - startTime) * 0.08f));
        return false;
    }

    public override void OnComplete()
    {
        MonoInstance<World>.instance.player.SetRotation(targetRotation);
    }
}
