/*
 * On click, asks the pause UI that owns this quest entry to finish the entry's mission.
 */
using UnityEngine;

public class UIQuestCheckButtonEvent : MonoBehaviour
{
    public UIQuestEntry uiQuestEntry;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiQuestEntry.uiPause.FinishMission(uiQuestEntry);
    }
}
