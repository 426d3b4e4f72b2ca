/*
 * On click, selects the package entry found on the parent object in the chest package;
 * uiChestPackage must be set before any click.
 */
using UnityEngine;


public class UIChestPackageItemSelectEvent : MonoBehaviour
{
    public UIChestPackage uiChestPackage;   // 从外部设置

    public NewUIItemPackageEntry itemEntry;

    void Start()
    {
        itemEntry = transform.parent.GetComponent<NewUIItemPackageEntry>();
        GetComponent<UIEventListener>().onClick = this.ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        uiChestPackage.SetSelect(itemEntry);
    }
}
