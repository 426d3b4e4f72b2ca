/*
 * Aims the view at TutorialManager.OvenPos plus half a unit on each axis, set in Enter, so
 * (10,64,20) becomes (10.5,64.5,20.5).
 */
using UnityEngine;

public class TutorialShowTargetOven : TutorialShowTarget
{
    public TutorialShowTargetOven(Vector3 position) : base(position)
    {

    }

    public override void Enter()
    {
        targetPosition = (Vector3)MonoInstance<TutorialManager>.instance.OvenPos + new Vector3(0.5f, 0.5f, 0.5f);
        base.Enter();
    }
}
