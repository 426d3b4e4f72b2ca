/*
 * On click, selects the parent object's package entry as an armor item in the equipment tab.
 */
using UnityEngine;


public class UIEquipArmorSelectEvent : MonoBehaviour
{
    public NewUITabEquip uiTabEquip;

    private NewUIItemPackageEntry itemEntry;

    void Start()
    {
        itemEntry = transform.parent.GetComponent<NewUIItemPackageEntry>();
        GetComponent<UIEventListener>().onClick = this.ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        uiTabEquip.SelectArmorItem(itemEntry);
    }
}
