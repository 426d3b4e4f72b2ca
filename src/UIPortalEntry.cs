/*
 * List row for a single portal. A click reports the row to UIPortal.SetSelect, and ResetPortal
 * fills in the name, the portal's list position and the background for its state.
 */
using UnityEngine;

public class UIPortalEntry : MonoBehaviour
{
	public UILabel portalName;
	
	public UIPortal uiPortal;
	
	public UISprite imgBackground;
	public string normalSpriteName;
	public string selectedSpriteName;
	public string inactiveSpriteName;
	
	public bool isActived;
	
	public int index;
	
	private void Start()
	{
		// Needs a UIEventListener on the same object; the click handler is set once on Start.
		GetComponent<UIEventListener>().onClick = ButtonClick;
	}
	
	private void ButtonClick(GameObject go)
	{
		uiPortal.SetSelect(this);
	}
	
	public void ResetPortal(int index, string name, bool isActived, bool isSelected)
	{
		this.index = index;
		portalName.text = name;
		this.isActived = isActived;
		// Inactive takes priority, so a selected but unusable row still shows the inactive sprite.
		if(isActived == false)
			imgBackground.spriteName = inactiveSpriteName;
		else if(isSelected == true)
			imgBackground.spriteName = selectedSpriteName;
		else
			imgBackground.spriteName = normalSpriteName;
		if(gameObject.active == false)
			NGUITools.SetActive(gameObject, true);
	}
	
	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	/// <summary>
	/// Raises both widgets by 21 depth levels; ResetDepth lowers them by the same amount, so the
	/// two calls must be paired.
	/// </summary>
	public void SetDepthUp()
	{
		portalName.depth += 21;
		imgBackground.depth += 21;
	}
	
	public void ResetDepth()
	{
		portalName.depth -= 21;
		imgBackground.depth -= 21;
	}
}
