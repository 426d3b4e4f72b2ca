/*
 * Holds one item slot's widgets. Hide and Show toggle the parts inside the slot, ShowAll and
 * HideAll toggle the whole game object, and the background sprite marks selection.
 */
using UnityEngine;

public class NewUIItemPackageEntry : MonoBehaviour {

	public UISprite imgBt;
	public UILabel txtNum;
	public UISprite imgBack;
	public NewUIDurabilityBar durabilityBar;
	public bool hideBack = false;
	public string selectSpriteName;
	public string unselectSpriteName;

	public void Show() {
		if(txtNum != null)
			txtNum.enabled = true;
		// The background is toggled only when hideBack is set; otherwise it stays as it is.
		if(hideBack && imgBack != null)
			imgBack.enabled = true;
		if(durabilityBar != null)
			durabilityBar.Show();
	}
	
	public void Hide() {
		// Clears the icon sprite name rather than disabling it, so Show does not bring the icon
		// back.
		imgBt.spriteName = string.Empty;
		if(txtNum != null)
			txtNum.enabled = false;
		if(hideBack && imgBack != null)
			imgBack.enabled = false;
		if(durabilityBar != null)
			durabilityBar.Hide();
	}

	public void ShowAll() {
		NGUITools.SetActive(gameObject, true);
	}

	public void HideAll() {
		NGUITools.SetActive(gameObject, false);
	}

	public void HideDurabilityBar() {
		if(durabilityBar != null) {
			durabilityBar.Hide();
		}
	}

	public void SetDurabilityBar(float ratio) {
		durabilityBar.SetDurability(ratio);
	}

	public void SetSelected() {
		if(imgBack != null)
			imgBack.spriteName = selectSpriteName;
	}

	public void SetUnselected() {
		if(imgBack != null)
			imgBack.spriteName = unselectSpriteName;
	}

	/// <summary>
	/// Unlike Show and Hide, this assumes every part, including the durability bar, is assigned. It
	/// must be paired with ResetDepth.
	/// </summary>
	public void SetDepthUp() {
		imgBt.depth += 21;
		txtNum.depth += 21;
		imgBack.depth += 21;
		durabilityBar.GetComponent<UISprite>().depth += 21;
	}

	public void ResetDepth() {
		imgBt.depth -= 21;
		txtNum.depth -= 21;
		imgBack.depth -= 21;
		durabilityBar.GetComponent<UISprite>().depth -= 21;
	}
}
