/*
 * On click, passes the parent object's package entry to the mount tab as feed through
 * HandleAddFeedEvent.
 */
using UnityEngine;


public class UIMountFeedSelectEvent : MonoBehaviour
{
    public NewUITabMount uiMount;   // 从外部设置

    private NewUIItemPackageEntry itemEntry;

    void Start()
    {
        itemEntry = transform.parent.GetComponent<NewUIItemPackageEntry>();
        GetComponent<UIEventListener>().onClick = this.ButtonClick;
    }

    void ButtonClick(GameObject go)
    {
        uiMount.HandleAddFeedEvent(itemEntry);
    }
}
