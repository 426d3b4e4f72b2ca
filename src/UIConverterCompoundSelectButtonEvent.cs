/*
 * On click, passes the parent object's craft entry to the converter's compound-select handler; the
 * entry is fetched in Start.
 */
using UnityEngine;


public class UIConverterCompoundSelectButtonEvent : MonoBehaviour
{
    public NewUIConverter uiConverter;   // 从外部设置

    private NewUIItemCraftEntry itemEntry;

    void Start()
    {
        itemEntry = transform.parent.GetComponent<NewUIItemCraftEntry>();
        GetComponent<UIEventListener>().onClick = this.ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        uiConverter.HandleCompoundSelectEvent(itemEntry);
    }
}
