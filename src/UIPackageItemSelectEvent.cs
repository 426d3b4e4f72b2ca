/*
 * Passes this slot's item entry to NewUITabItems.SetSelect when the slot is clicked.
 */
using UnityEngine;

public class UIPackageItemSelectEvent : MonoBehaviour
{
    public NewUITabItems uiTabItems;
    public NewUIItemPackageEntry itemEntry;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiTabItems.SetSelect(itemEntry);
    }
}
