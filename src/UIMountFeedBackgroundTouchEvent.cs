/*
 * Closes the mount feed dialog on background click, unless the tutorial is running and feeding is
 * forbidden.
 */
using UnityEngine;


public class UIMountFeedBackgroundTouchEvent : MonoBehaviour
{
    public NewUITabMount uiMount;   // 从外部设置

    void Start()
    {
        GetComponent<UIEventListener>().onClick = this.ScreenClick;
    }

    void ScreenClick(GameObject go)
    {
        if (!MonoInstance<World>.instance.isTutorial || !uiMount.forbidFeed)
        {
            uiMount.HideDialogFeed();
        }
    }
}
