/*
 * Arrow button for the mount tab: Prev moves the selection back, and any other type moves it
 * forward.
 */
using UnityEngine;

public class UIMountArrowButtonEvent : MonoBehaviour
{
    public enum ArrowType
    {
        Prev,
        Succ
    }

    public NewUITabMount uiMount;   // 从外部设置

    public ArrowType type;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = this.ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        if (type == ArrowType.Prev)
        {
            uiMount.SetSelectPrev();
        }
        else
        {
            uiMount.SetSelectNext();
        }
    }
}
