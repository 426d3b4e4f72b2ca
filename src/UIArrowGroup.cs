/*
 * Moves a single highlight through a row of arrow sprites, one step left or right each time the
 * Regulator built from shiftSpeed reports ready. Show and Hide only toggle the sprites'
 * visibility.
 */
using UnityEngine;

public class UIArrowGroup : MonoBehaviour 
{
    public enum ArrowDirection
    {
        Left,
        Right
    }
    public UISprite[] imgArrowGroup;
    public string highLightArrowSpriteName;
    public string normalArrowSpriteName;
    public ArrowDirection direction;
    public float shiftSpeed;

    private Regulator regulator;
    private int currentHighLightIndex;

	void Start () 
    {
        // Built here in Start, so Update relies on Start having run.
        regulator = new Regulator(shiftSpeed);
	}

    public void Show()
    {
        for (int i = 0; i < imgArrowGroup.Length; i++)
        {
            imgArrowGroup[i].enabled = true;
        }
    }

    public void Hide()
    {
        for (int i = 0; i < imgArrowGroup.Length; i++)
        {
            imgArrowGroup[i].enabled = false;
        }
    }

    private void Update()
    {
        if (regulator.IsReady(Time.deltaTime))
        {
            // Starts at 0, so the first Right step lights index 1.
            currentHighLightIndex += direction == ArrowDirection.Left ? -1 : 1;
            // Wraps within 0 to 3 whatever the array length. Example: Left from 0 gives -1, which
            // wraps to 3.
            if (currentHighLightIndex < 0)
            {
                currentHighLightIndex = 3;
            }
            else if (currentHighLightIndex > 3)
            {
                currentHighLightIndex = 0;
            }
            for (int i = 0; i < imgArrowGroup.Length; i++)
            {
                // Exactly the highlighted index gets the highlight sprite; every other arrow gets
                // the normal one.
                if (i == currentHighLightIndex)
                {
                    imgArrowGroup[i].spriteName = highLightArrowSpriteName;
                }
                else
                {
                    imgArrowGroup[i].spriteName = normalArrowSpriteName;
                }
            }
        }
    }
}
