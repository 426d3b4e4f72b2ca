/*
 * Draws a durability bar whose sprite width is scaled from the width it had at Awake.
 */
using UnityEngine;

public class NewUIDurabilityBar : MonoBehaviour {

	public UISprite uiSprite;

	private float maxWidth;

	private void Awake() {
		maxWidth = uiSprite.width;
	}

	public void Show() {
		uiSprite.enabled = true;
	}

	public void Hide() {
		uiSprite.enabled = false;
	}

	public void SetDurability(float ratio) {
		// The width is truncated to an int. For example, a 200 width at ratio 0.5 gives 100.
		uiSprite.width = (int)(maxWidth * ratio);
	}
}
