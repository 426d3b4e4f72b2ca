/*
 * Passes the whole component to NewUITabSkill.HandleSkillEvent on click, so the handler can read
 * its magic type, route index and index.
 */
using UnityEngine;

public class UISkillButtonEvent : MonoBehaviour 
{
    public enum MagicType
    {
        Combat,
        Passive,
    }

    public NewUITabSkill uiSkill;
    public MagicType magicType;
    public int routeIndex;
    public int index;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiSkill.HandleSkillEvent(this);
    }
}
