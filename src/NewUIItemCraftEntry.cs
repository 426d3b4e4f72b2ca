/*
 * Holds one recipe row: it is shown or hidden as a whole game object, and its button sprite is
 * picked from a selected or unselected array by the row's type.
 */
using UnityEngine;

public class NewUIItemCraftEntry : MonoBehaviour {

	public UIButton bt;
	public UISprite imgBt;
	public UISprite imgIcon;
	public UILabel txtNum;
	public UILabel txtName;
	public string[] selectedSpriteNames;
	public string[] unselectedSpriteNames;
	public int type;

	public void Show() {
		NGUITools.SetActive(gameObject, true);
	}

	public void Hide() {
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Type 2 is drawn like type 0, so the stored type is used as the index into both sprite
	/// arrays.
	/// </summary>
	public void SetType(int type) {
		if(type == 2) {
			type = 0;
		}
		this.type = type;
	}

	public void SetSelected() {
		imgBt.spriteName = selectedSpriteNames[type];
	}

	public void SetUnselected() {
		imgBt.spriteName = unselectedSpriteNames[type];
	}

	/// <summary>
	/// Raises every part by 21 depth levels. Calls must be paired with ResetDepth, or the layering
	/// drifts.
	/// </summary>
	public void SetDepthUp() {
		imgBt.depth += 21;
		imgIcon.depth += 21;
		txtNum.depth += 21;
		txtName.depth += 21;
	}

	public void ResetDepth() {
		imgBt.depth -= 21;
		imgIcon.depth -= 21;
		txtNum.depth -= 21;
		txtName.depth -= 21;
	}
}
