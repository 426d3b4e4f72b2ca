/*
 * Base for steps that turn the player's view to a point. Enter disables three input flags, stops
 * the player and computes the rotation from the camera to targetPosition; subclasses set
 * targetPosition before calling base.Enter. CheckComplete eases toward that rotation, and
 * OnComplete snaps to it exactly.
 */
using UnityEngine;

public class TutorialShowTarget : Tutorial
{
    protected Vector3 targetPosition;
    Quaternion targetRotation;
    private float startTime;

    public TutorialShowTarget(Vector3 position)
    {
        targetPosition = position;
    }

    public override void Enter()
    {
        MonoInstance<TutorialManager>.instance.inputHandler.isRotatable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isMovable = false;
        MonoInstance<TutorialManager>.instance.inputHandler.isInteractable = false;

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

        // The blend factor grows by 0.08 per second since Enter. At 5 s, each call covers 40% of
        // the remaining angle, and from 12.5 s Lerp's clamp reaches the target outright.
        MonoInstance<World>.instance.player.SetRotation(Quaternion.Lerp(MonoInstance<World>.instance.player.GetRotation(), targetRotation, (MonoInstance<TimeManager>.instance.time - startTime) * 0.08f));
        return false;
    }

    public override void OnComplete()
    {
        MonoInstance<World>.instance.player.SetRotation(targetRotation);
    }
}
