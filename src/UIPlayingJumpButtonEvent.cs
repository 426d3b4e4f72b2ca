/*
 * Routes the jump button's touch events to InputHandler. A press or a drag back onto the button
 * reports down, a drag off or a finished drag cancels, and a click reports up.
 */
using UnityEngine;

public class UIPlayingJumpButtonEvent : MonoBehaviour
{
    public InputHandler inputHandler;

    void Start()
    {
        UIEventListener l = GetComponent<UIEventListener>();
        l.onDragOver = DragOver;
        l.onDragOut = DragOut;
        l.onDragEnd = DragEnd;
        l.onClick = ButtonClick;
        l.onPress = ButtonPress;
    }

    /// <summary>
    /// Dragging back over the button counts as pressing it again.
    /// </summary>
    private void DragOver(GameObject go1, GameObject go2)
    {
        inputHandler.OnBtDown(true);
    }

    private void DragOut(GameObject go1, GameObject go2)
    {
        inputHandler.OnBtCancel();
    }

    private void DragEnd(GameObject go)
    {
        inputHandler.OnBtCancel();
    }

    private void ButtonPress(GameObject go, bool isPressed)
    {
        inputHandler.OnBtDown(isPressed);
    }

    private void ButtonClick(GameObject go)
    {
        inputHandler.OnBtUp();
    }
}
