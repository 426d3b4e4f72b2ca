/*
 * Acts as a plus or minus button for the shop sell amount and repeats while held. A press records
 * the time and arms repeating. Once the hold passes PRESS_TIME_DURATION, Update sends one change
 * every frame until release, a drag off, or re-enable.
 */
using UnityEngine;

public class UIShopChangeSellAmountButtonEvent : MonoBehaviour
{
    const float PRESS_TIME_DURATION = 0.5f;

    public enum ChangeType
    {
        Plus,
        Minus,
    }

    public UIShop uiShop;
    public ChangeType changeType;

    private bool isContinousChange;
    private float timeFlag;

    void Start()
    {
        UIEventListener listener = GetComponent<UIEventListener>();
        listener.onClick = ButtonClick;
        listener.onDragOut = DragOut;
        listener.onPress = ButtonPress;

        isContinousChange = false;
    }

    void OnEnable()
    {
        // Re-enabling never resumes a hold that was in progress when the button was hidden.
        isContinousChange = false;
    }

    void Update()
    {
        if (isContinousChange && MonoInstance<TimeManager>.instance.time - timeFlag > PRESS_TIME_DURATION)
        {
            SendEvent();
        }
    }

    private void ButtonClick(GameObject go)
    {
        // A click counts only when it comes within 0.5 s of the press. Pressing at 10.0 and
        // releasing at 10.2 sends one change; releasing at 10.8 sends none, because the hold
        // already repeated.
        if (MonoInstance<TimeManager>.instance.time - timeFlag > PRESS_TIME_DURATION)
        {
            return;
        }

        SendEvent();
    }

    private void SendEvent()
    {
        if (changeType == ChangeType.Plus)
        {
            uiShop.PlusSellAmount();
        }
        else if (changeType == ChangeType.Minus)
        {
            uiShop.MinusSellAmount();
        }
    }

    private void DragOut(GameObject go, GameObject dragged)
    {
        isContinousChange = false;
    }

    private void ButtonPress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            isContinousChange = true;
            timeFlag = MonoInstance<TimeManager>.instance.time;
        }
        else
        {
            isContinousChange = false;
        }
    }
}
