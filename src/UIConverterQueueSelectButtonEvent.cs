/*
 * On click, passes the converter queue entry found on the parent object to the converter's queue
 * selection handler.
 */
using UnityEngine;


public class UIConverterQueueSelectButtonEvent : MonoBehaviour
{
    public NewUIConverter uiConverter;   // 从外部设置

    private NewUIItemConverterEntry itemEntry;

    void Start()
    {
        itemEntry = transform.parent.GetComponent<NewUIItemConverterEntry>();
        GetComponent<UIEventListener>().onClick = this.ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        uiConverter.HandleConverterQueueSelectEvent(itemEntry);
    }
}
