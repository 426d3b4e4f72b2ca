/*
 * Shows the player status on click and spins the target around its vertical axis while dragging.
 */
using UnityEngine;


public class UIEquipShowStatusEvent : MonoBehaviour
{
    public NewUITabEquip uiTabEquip;   // 从外部设置

    public Transform target;
    public float speed;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = this.SpriteClick;
    }

    void SpriteClick(GameObject go)
    {
        uiTabEquip.ShowPlayerStatus();
    }

    /// <summary>
    /// Dragging does nothing when mapSizeLevel is 0. Otherwise the click notification is cleared so
    /// releasing the drag does not also count as a click, and the rotation is -0.5 * delta.x *
    /// speed degrees.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if(GlobalData.mapSizeLevel == 0)
        {
            return;
        }
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        if (target != null)
        {
            target.localRotation = Quaternion.Euler(0, -0.5f * delta.x * speed, 0) * target.localRotation;
        }
    }
}
