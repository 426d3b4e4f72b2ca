// Stand-in for NGUI (Tasharen's UI kit): widgets, panels, root, scroll view, slider and input field.
// They hold their state (colour, alpha, depth, size, sprite, text, value) and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1f, 1f, 1f, 1f);
    public int depth;
    public int width = 100;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIPanel : MonoBehaviour
{
    float mAlpha = 1f;
    public Vector2 clipSoftness;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }

    public void RebuildAllDrawCalls() { }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

// Keeps its content where it is; ResetPosition puts the view back where it stood when the scene began.
public class UIScrollView : MonoBehaviour
{
    bool mHasStart;
    Vector3 mStartPosition;

    void Start() { RememberStart(); }

    void RememberStart()
    {
        if (mHasStart) return;
        mHasStart = true;
        mStartPosition = transform.localPosition;
    }

    public void ResetPosition()
    {
        RememberStart();
        transform.localPosition = mStartPosition;
    }
}

public class UISlider : MonoBehaviour
{
    float mValue;

    public float value
    {
        get { return mValue; }
        set { mValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }
}

// Typed text lives in value (and shows on label); Submit is what the keyboard's "done" does.
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public bool isEnabled = true;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            if (label != null) label.text = mValue.Length > 0 ? mValue : mDefaultText;
        }
    }

    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? "";
            if (label != null && mValue.Length == 0) label.text = mDefaultText;
        }
    }

    public void Submit()
    {
        if (isEnabled) EventDelegate.Execute(onSubmit);
    }
}
