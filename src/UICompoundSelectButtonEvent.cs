/*
 * On click, selects the crafting entry found on the parent object in the crafting tab, whose
 * reference is assigned externally.
 */
using UnityEngine;


public class UICompoundSelectButtonEvent : MonoBehaviour
{
    public NewUITabCrafting uiTabCrafting;   // 从外部设置

    private NewUIItemCraftEntry itemEntry;

    void Start()
    {
        itemEntry = transform.parent.GetComponent<NewUIItemCraftEntry>();
        GetComponent<UIEventListener>().onClick = this.ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        uiTabCrafting.SetSelectItem(itemEntry);
    }
}
