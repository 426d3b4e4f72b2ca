/*
 * Switches a video ad button between gem and coin reward art from the stored VideoAdCount. Each
 * frame it also shows the button only when Platform.AndroidSDK is 9 or higher, tinting it with the
 * button's default or disabled color depending on whether a video is ready.
 */
using UnityEngine;

public class ShowAdBtn : MonoBehaviour 
{
    public UISprite gem;
    public UISprite x3;
    public UISprite coin;

    private bool isGem = false;

	void Start () 
    {
        // Gem art (with the x3 sprite) shows while the stored count is below 5, and coin art from
        // then on; a missing key counts as 0.
        isGem = PlayerPrefs.GetInt("VideoAdCount", 0) < 5;
        gem.enabled = isGem;
        x3.enabled = isGem;
        coin.enabled = !isGem;
    }

    void ChangeState()
    {
        if (Platform.AndroidSDK >= 9)
        {
            NGUITools.SetActive(gameObject, true);
            gem.enabled = isGem;
            x3.enabled = isGem;
            coin.enabled = !isGem;
            // These components are enabled only while a video is ready, so they are off whenever
            // the manual disabled tint is applied.
            foreach (var buttonColor in GetComponents<UIButtonColor>())
            {
                buttonColor.enabled = Platform.IsVideoReady();
            }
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
        }
        else
        {
            NGUITools.SetActive(gameObject, false);
        }
        // Runs whether or not the object was shown.
        GetComponent<UIButton>().enabled = true;
    }

    void Update()
    {
        // The pref is read again every frame, so the art switches as soon as the count reaches 5.
        isGem = PlayerPrefs.GetInt("VideoAdCount", 0) < 5;
        ChangeState();
    }
}
