/*
 * Handles an item bar slot. Pressing selects slot index, passing true, while releasing the press
 * or dragging off the slot cancels the world's pending item drop.
 */
using UnityEngine;

public class UIPlayingItemButtonEvent : MonoBehaviour
{
    public NewUIPlaying uiPlaying;
    public int index;

    void Start()
    {
        UIEventListener l = GetComponent<UIEventListener>();
        l.onDragOut = DragOut;
        l.onPress = ButtonPress;
    }

    private void DragOut(GameObject go1, GameObject go2)
    {
        MonoInstance<World>.instance.CancelDropItem();
    }

    private void ButtonPress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            uiPlaying.SetSelect(index, true);
        }
        else
        {
            MonoInstance<World>.instance.CancelDropItem();
        }
    }
}
