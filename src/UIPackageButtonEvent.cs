/*
 * Opens the package view on NewUIPlaying when this button is clicked.
 */
using UnityEngine;

public class UIPackageButtonEvent : MonoBehaviour
{
    public NewUIPlaying uiPlaying;

    void Start()
    {
        GetComponent<UIEventListener>().onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        uiPlaying.ShowUIPackage();
    }
}
