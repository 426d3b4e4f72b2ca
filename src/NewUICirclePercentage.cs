/*
 * Shows progress as a row of sprites, tinting the first ones with finishColor and the rest with
 * unfinishColor.
 */
using UnityEngine;

public class NewUICirclePercentage : MonoBehaviour
{
    public UISprite[] percentageImg;
    public Color finishColor;
    public Color unfinishColor;

    /// <summary>
    /// Toggles only the sprites' rendering; the GameObject stays active.
    /// </summary>
    public void Show()
    {
        for (int i = 0; i < this.percentageImg.Length; i++)
        {
            this.percentageImg[i].enabled = true;
        }
    }

    public void Hide()
    {
        for (int i = 0; i < this.percentageImg.Length; i++)
        {
            this.percentageImg[i].enabled = false;
        }
    }

    public void Reset()
    {
        for (int i = 0; i < this.percentageImg.Length; i++)
        {
            this.percentageImg[i].color = unfinishColor;
        }
    }

    /// <summary>
    /// The percentage counts sprites rather than a 0 to 100 value: with 5 sprites, a value of 3
    /// finishes the first three. Values above the sprite count leave the colours unchanged, and
    /// zero or less marks every sprite unfinished.
    /// </summary>
    public void SetPercentage(int percentage)
    {
        if (percentage > this.percentageImg.Length)
        {
            return;
        }

        for (int i = 0; i < this.percentageImg.Length; i++)
        {
            if (i < percentage)
                this.percentageImg[i].color = finishColor;
            else
                this.percentageImg[i].color = unfinishColor;
        }
    }

}
