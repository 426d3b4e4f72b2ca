/*
 * Switches one tab button between its selected and unselected sprites, disabling the button while
 * it is selected, and shows an optional level-limit marker.
 */
using UnityEngine;

public class TabButtonEntry : MonoBehaviour 
{
    public UIButton button;
    public UISprite btImg;
    public UISprite title;
    public UISprite imgLimited;

    public string selectedSpriteName;
    public string unselectedSpriteName;

    public string titleSelectedSpriteName;
    public string titleUnselectedSpriteName;

    public void SetSelected()
    {
        // The active tab's button is disabled, so pressing it again does nothing.
        button.isEnabled = false;
        btImg.spriteName = selectedSpriteName;
        // title and imgLimited are optional and skipped when null.
        if(title != null)
        {
            title.spriteName = titleSelectedSpriteName;
        }
    }

    public void SetUnselected()
    {
        button.isEnabled = true;
        btImg.spriteName = unselectedSpriteName;
        if (title != null)
        {
            title.spriteName = titleUnselectedSpriteName;
        }
    }

    public void SetLevelLimited(bool isLimited)
    {
        if(imgLimited != null)
        {
            imgLimited.enabled = isLimited;
        }
    }
}
