/*
 * Closes the converter's fuel dialog on background click, except in the tutorial while fuel is
 * forbidden.
 */
using UnityEngine;


public class UIConverterFuelBackgroundTouchEvent : MonoBehaviour
{
    public NewUIConverter uiConverter;   // 从外部设置

    void Start()
    {
        GetComponent<UIEventListener>().onClick = this.ScreenClick;
    }

    void ScreenClick(GameObject go)
    {
        if (!MonoInstance<World>.instance.isTutorial || !uiConverter.forbidFuel)
        {
            uiConverter.HideDialogFuel();
        }
    }
}
