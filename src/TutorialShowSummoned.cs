/*
 * Turns the view to the summoned creature. Enter replaces the constructor position with the
 * creature's position raised by half its height, and does so before base.Enter computes the
 * rotation.
 */
using UnityEngine;

public class TutorialShowSummoned : TutorialShowTarget
{
    public TutorialShowSummoned(Vector3 position)
        : base(position)
    {
        targetPosition = position;
    }

    public override void Enter()
    {
        targetPosition = MonoInstance<TutorialManager>.instance.entitySummoned.pos;
        targetPosition.y += MonoInstance<TutorialManager>.instance.entitySummoned.Height / 2;
        base.Enter();
    }
}
