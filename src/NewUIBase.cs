/*
 * Base panel whose Show and Hide toggle this GameObject through NGUITools.SetActive.
 */
using UnityEngine;

public class NewUIBase : MonoBehaviour
{
    public virtual void Show()
    {
        NGUITools.SetActive(this.gameObject, true);
    }

    public virtual void Hide()
    {
        NGUITools.SetActive(this.gameObject, false);
    }
}
