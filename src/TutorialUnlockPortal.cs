/*
 * Enter sets TutorialManager.unlockPortal, and CheckComplete always returns true, so the step ends
 * on its first check. OnComplete then calls the portal UI's UnlockPortal.
 */
using UnityEngine;

public class TutorialUnlockPortal : Tutorial
{

    public TutorialUnlockPortal()
    {

    }

    public override void Enter()
    {
        MonoInstance<TutorialManager>.instance.unlockPortal = true;
    }

    public override bool CheckComplete()
    {
        return true;
    }

    public override void OnComplete()
    {
        MonoInstance<GameSceneController>.instance.uiPortal.UnlockPortal();
    }
}
