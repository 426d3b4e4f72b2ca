/*
 * Runs the package screen: it opens on tab 1 for normal use or on tab 2 when reached from a
 * crafting table, and it swaps the background sprite to match the active tab. Closing also hides
 * the mount tab and, outside death, hands control back to the playing UI or to the tutorial.
 */
using UnityEngine;

public class NewUIPackage : NewUIBase {

	public ItemPackage itemPackage;

	public NewUITabCrafting uiTabCrafting;
	public NewUITabHolder uiTabHolder;
	public NewUITabMount uiTabMount;
	public string[] backgroundSpriteNames;
	public UISprite background;

	public GameObject buttonMask;

	public UIPanel uiPanelPackage;

	public UISprite imgCrafting;

	public UISprite imgCraftingTitle;
	public int currentSelect = -1;

	public UISprite imgClose;
	public UISprite imgMount;
	public UISprite imgMountTitle;

	private void Awake() {
		// Subscribes once in Awake, so every tab change from the holder updates the background.
		uiTabHolder.eventChangeTab = new NewUITabHolder.EventChangeTab(OnChangeItemListTab);
	}

	private void OnChangeItemListTab(int fromIndex, int toIndex) {
		// A negative tab index is ignored, and the background keeps its last sprite.
		if(toIndex < 0) return;
		background.spriteName = backgroundSpriteNames[toIndex];
	}

	public override void Show() {

		itemPackage = World.instance.itemPackage;
		// The crafting tab reads this flag, so it must be set before the tabs are shown.
		uiTabCrafting.isInCraftingTable = false;
		base.Show();

		if(World.instance.isTutorial == false) {
			buttonMask.active = false;
		}
		uiTabHolder.InstanceItems();
		uiTabHolder.SetSelect(1);
	}
	
	public void ShowCrafting() {
		itemPackage = World.instance.itemPackage;
		uiTabCrafting.isInCraftingTable = true;
		base.Show();
		if(World.instance.isTutorial == false) {
			buttonMask.active = false;
		}
		uiTabHolder.InstanceItems();
		uiTabHolder.SetSelect(2);
	}

	public void HideUIPackage() {
		Hide();
		uiTabMount.Hide();
		if(World.instance.isTutorial == false) {
			GameSceneController.instance.uiPlaying.Show();
		} else {
			TutorialManager.instance.ShowUIPlaying();
		}
	}

	/// <summary>
	/// Same as HideUIPackage but does not reopen the playing UI.
	/// </summary>
	public void HideAfterDeath() {
		Hide();
		uiTabMount.Hide();
	}
}
