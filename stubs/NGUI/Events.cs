// Stand-in for NGUI (Tasharen's UI kit): event delivery. UICamera.Notify sends a message such as "OnClick"
// to an object as NGUI's camera does; UIEventListener turns those messages into delegate calls; a UIButton
// runs its onClick EventDelegates; EventDelegate calls a callback or a method named on a behaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    public static MouseOrTouch currentTouch = new MouseOrTouch();

    // Sends funcName(obj) to every behaviour of an active object; behaviours without such a method are skipped.
    // A disabled UIButton has turned its collider off, so its object gets nothing.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        UIButton button = go == null ? null : go.GetComponent<UIButton>();
        if (go == null || !go.activeInHierarchy || button != null && !button.isEnabled) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public ObjectDelegate onDragOver;
    public ObjectDelegate onDragOut;
    public VoidDelegate onDragEnd;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDragOver(GameObject dragged) { if (onDragOver != null) onDragOver(gameObject, dragged); }
    void OnDragOut(GameObject dragged) { if (onDragOut != null) onDragOut(gameObject, dragged); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
}

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    MonoBehaviour mTarget;
    string mMethodName;

    public EventDelegate(Callback call) { mCallback = call; }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }


    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null)
            {
                m.Invoke(mTarget, null);
                return true;
            }
        }
        Debug.LogWarning("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
        return false;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate del = list[i];
            if (del != null) del.Execute();
        }
    }
}

// The colours a button shows; the state colour is put on the button's own widget.
public class UIButtonColor : MonoBehaviour
{
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    bool mHasDefault;
    Color mDefaultColor = new Color(1f, 1f, 1f, 1f);

    // Until set, the widget's colour as first seen.
    public Color defaultColor
    {
        get
        {
            if (!mHasDefault)
            {
                UIWidget w = TargetWidget();
                if (w != null) mDefaultColor = w.color;
                mHasDefault = true;
            }
            return mDefaultColor;
        }
        set { mDefaultColor = value; mHasDefault = true; }
    }

    protected UIWidget TargetWidget() { return GetComponent<UIWidget>(); }

    protected void ShowColor(Color c)
    {
        UIWidget w = TargetWidget();
        if (w != null) w.color = c;
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    bool mEnabled = true;

    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set
        {
            if (mEnabled == value) return;
            Color normal = defaultColor;
            mEnabled = value;
            ShowColor(value ? normal : disabledColor);
        }
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}
