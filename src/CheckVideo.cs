using UnityEngine;

public class CheckVideo : MonoBehaviour
{
	public bool flag;

	void Start ()
    {
		Update();
	}

	void Update ()
    {	
		if(flag)
        {
			NGUITools.SetActive(gameObject, Platform.IsVideoReady());
		}
        else
        {
			NGUITools.SetActive(gameObject, !Platform.IsVideoReady());
		}
	}
}
