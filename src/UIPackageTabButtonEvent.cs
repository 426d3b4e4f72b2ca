/*
 * Tells the tab holder to select tabIndex when this tab button is clicked.
 */
using UnityEngine;

public class UIPackageTabButtonEvent : MonoBehaviour
{
    public NewUITabHolder uiTabHolder;
    public int tabIndex;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiTabHolder.SetSelect(tabIndex);
    }
}
