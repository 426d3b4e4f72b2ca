/*
 * Drives one page button of the mount tab. A click reports its index to NewUITabMount.SetSelect.
 * The other methods swap between the lock and normal sprites, scale the button to 1.2 when
 * selected, and show or hide its check mark.
 */
using UnityEngine;

public class UIMountPageButtonEvent : MonoBehaviour
{
    public NewUITabMount uiMount;
    public int index;
    public UISprite icon;
    public UISprite imgCheck;
    public string lockSpriteName;
    public string normalSpriteaName;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiMount.SetSelect(index);
    }

    public void SetUnlock()
    {
        icon.spriteName = normalSpriteaName;
    }

    public void SetLock()
    {
        icon.spriteName = lockSpriteName;
    }

    public void SetSelected()
    {
        transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
    }
    
    public void SetUnselected()
    {
        transform.localScale = Vector3.one;
    }
    
    public void SetChecked()
    {
        imgCheck.enabled = true;
    }

    public void SetUnchecked()
    {
        imgCheck.enabled = false;
    }
}
