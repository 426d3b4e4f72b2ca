/*
 * Lets one button toggle riding. A click dismounts the player when riding and otherwise summons
 * the tamed entity through the world's manager.
 */
using UnityEngine;

public class UIPlayingDismountButtonEvent : MonoBehaviour
{
    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        if (MonoInstance<World>.instance.player.isRiding)
        {
            MonoInstance<World>.instance.player.Dismount();
        }
        else
        {
            MonoInstance<World>.instance.tamedEntityManager.Summon();
        }
    }
}
