/*
 * Passes this package entry to UIShopPackage.SetSelect when the entry is clicked.
 */
using UnityEngine;

public class UIShopPackageItemSelectEvent : MonoBehaviour
{
    public UIShopPackage uiShopPackage;
    public NewUIItemPackageEntry itemEntry;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiShopPackage.SetSelect(itemEntry);
    }
}
