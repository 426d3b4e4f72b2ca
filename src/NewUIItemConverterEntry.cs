/*
 * Holds one queue slot's widgets and shows or hides them as a group, passing progress values on to
 * the circular percentage display.
 */
using UnityEngine;

public class NewUIItemConverterEntry : MonoBehaviour {

	public UISprite imgBt;
	public UILabel txtNum;
	public UISprite imgBack;
	public NewUICirclePercentage circlePercentage;

	public void ResetPercentage() {
		circlePercentage.Reset();
	}

	public void SetPercentage(int percentage) {
		circlePercentage.SetPercentage(percentage);
	}

	/// <summary>
	/// imgBt is required, and the other parts are toggled only when they are assigned.
	/// </summary>
	public void Show() {
		imgBt.enabled = true;
		if(txtNum != null) txtNum.enabled = true;
		if(imgBack != null) imgBack.enabled = true;
		if(circlePercentage != null) circlePercentage.Show();
	}

	public void Hide() {
		imgBt.enabled = false;
		if(txtNum != null) txtNum.enabled = false;
		if(imgBack != null) imgBack.enabled = false;
		if(circlePercentage != null) circlePercentage.Hide();
	}
}
