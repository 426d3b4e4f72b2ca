/*
 * On click, hands the parent object's package entry to the converter as fuel to add through
 * HandleAddFuelEvent.
 */
using UnityEngine;


public class UIConverterFuelSelectEvent : MonoBehaviour
{
    public NewUIConverter uiConverter;   // 从外部设置

    private NewUIItemPackageEntry itemEntry;

    void Start()
    {
        itemEntry = transform.parent.GetComponent<NewUIItemPackageEntry>();
        GetComponent<UIEventListener>().onClick = this.ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        uiConverter.HandleAddFuelEvent(itemEntry);
    }
}
