/*
 * Shows a video tab only when Platform.AndroidSDK is 9 or higher, tinting it every frame with the
 * button's default or disabled color depending on whether a video is ready.
 */
using UnityEngine;

public class TabVideo : MonoBehaviour 
{
    public UISprite text;
    public UIButtonColor color;
	// Use this for initialization
	void Start () 
    {
        // Applies the state at once instead of waiting for the first frame.
        Update();
	}
	
	// Update is called once per frame
	void Update () {
        // The hover and press colors work only while a video is ready.
        color.enabled = Platform.IsVideoReady();
        if (Platform.AndroidSDK >= 9)
        {
            if (Platform.IsVideoReady())
            {
                GetComponent<UISprite>().color = GetComponent<UIButton>().defaultColor;
                foreach (var sprite in GetComponentsInChildren<UISprite>())
                {
                    sprite.color = GetComponent<UIButton>().defaultColor;
                }
            }
            else
            {
                GetComponent<UISprite>().color = GetComponent<UIButton>().disabledColor;
                foreach (var sprite in GetComponentsInChildren<UISprite>())
                {
                    sprite.color = GetComponent<UIButton>().disabledColor;
                }
            }

            NGUITools.SetActive(gameObject, true);
            text.enabled = true;
            GetComponent<UIButton>().enabled = true;
        }
        else
        {
            NGUITools.SetActive(gameObject, false);
            text.enabled = false;
            // Besides disabling the label, its own object is deactivated too.
            text.gameObject.active = false;
        }
	}
}
