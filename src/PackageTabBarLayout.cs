/*
 * Spaces tab transforms evenly along x from the first tab, scaling the step when the UI root is
 * 480 units high.
 */
using UnityEngine;

public class PackageTabBarLayout : MonoBehaviour
{
    public UIRoot uiRoot;
    public Transform[] trTab;
    public int initOffset;

    private float offset;

    private void Start()
    {
        if (uiRoot.manualHeight == 480)
        {
            // Example: 1280x720 screen, initOffset 100: 1280/800 = 1.6, ×480 = 768, /720 ≈ 1.067,
            // giving an offset of about 106.7.
            offset = ((float)Screen.width) / 800 * 480 / Screen.height * initOffset;
        }
        else
        {
            offset = initOffset;
        }

        for (int i = 1; i < trTab.Length; i++)
        {
            // Tab 0 stays where it is. Tab i goes to tab 0's x plus offset×i, with y and z set to
            // 0.
            trTab[i].localPosition = new Vector3(trTab[0].localPosition.x + offset * i, 0, 0);
        }
    }
}
