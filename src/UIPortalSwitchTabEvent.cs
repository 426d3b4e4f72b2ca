/*
 * Switches the portal window to this button's PortalType when clicked.
 */
using UnityEngine;

public class UIPortalSwitchTabEvent : MonoBehaviour
{
    public UIPortal uiPortal;
    public PortalType type;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiPortal.SwitchTab(type);
    }
}
