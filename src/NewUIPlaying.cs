/*
 * Runs the in-game HUD. Each frame it refreshes the health fill, the summon or dismount icon and
 * the unclaimed-mission hint. The hot-bar mirrors the first item package slots and reports the
 * selected slot to the World. Show reactivates everything, then restores what recursive activation
 * overrides: the button mask outside tutorials, the mount button only when a tamed entity is
 * selected, and the boss bar from its cached flag. Selection changes go through SetSelect, which
 * redraws the slot highlights and then calls ResetSelectItem.
 */
using UnityEngine;

public class NewUIPlaying : MonoBehaviour
{
	public UIPanel uiPanel;
	public GameObject buttonMask;
	public UIButton btPause;
	public UISprite imgMissionHint;
	public UIJoyStick joyStick;

	// Hot-bar: the first slots of the package, with the package button beside them.
	public GameObject ojShortPackage;
	public NewUIItemPackageEntry[] itemEntrys;
	public int currentSelect;
	public UISprite imgPackage;

	public UISprite imgHealth;
	public UISprite imgHealthBack;
	public UISprite imgHealthContainer;
	public UISprite imgFood;
	public UISprite imgFoodBack;
	public UISprite imgFoodContainer;

	public GameObject objBtMount;
	public UISprite imgSummon;
	public UISprite imgDismount;

	public GameObject ojBossHealth;
	public UISprite imgBossHealth;

	public UILabel txtCoin;
	public UILabel txtGem;

	/// <summary>
	/// Cached so Show can restore the boss bar after SetActiveRecursively turns it on.
	/// </summary>
	private bool isBossHealthVisible;
	private bool hasNotClaimed;

	private void Update()
	{
		EntityPlayer player = MonoInstance<World>.instance.player;
		imgHealth.fillAmount = player.GetHealth() / player.maxHealth;
		imgSummon.enabled = !player.isRiding;
		imgDismount.enabled = player.isRiding;
		bool notClaimed = MonoInstance<MissionController>.instance.HasNotClaimed();
		// The hint is written only when the controller's answer flips, so ClearMissionHint stays
		// in effect until that answer changes again.
		if (notClaimed != hasNotClaimed)
		{
			hasNotClaimed = notClaimed;
			imgMissionHint.enabled = notClaimed;
		}
	}

	// Hide turns off every part, so that a tutorial can turn them on one by one.
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		if (MonoInstance<World>.instance.isTutorial == false)
		{
			buttonMask.active = false;
		}
		// A selectedEntity below 0 means no tamed entity is chosen, so the mount button stays off.
		objBtMount.active = MonoInstance<World>.instance.tamedEntityManager.selectedEntity >= 0;
		ojBossHealth.active = isBossHealthVisible;
		InitialItemPackage();
		ResetSelectItem();
		RefreshMoney();
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

	public void ShowUIPackage()
	{
		MonoInstance<AudioManager>.instance.PlayButtonSound();
		Hide();
		MonoInstance<GameSceneController>.instance.uiPackage.Show();
	}

	public void ClearMissionHint()
	{
		imgMissionHint.enabled = false;
	}

	public void RefreshPanel()
	{
		uiPanel.RebuildAllDrawCalls();
	}

	public void RefreshMoney()
	{
		txtCoin.text = GlobalData.coins.ToString();
		txtGem.text = GlobalData.gems.ToString();
	}

	public void ShowHealth()
	{
		ShowWidgets(imgHealthContainer, imgHealthBack, imgHealth);
	}

	public void ShowFood()
	{
		ShowWidgets(imgFoodContainer, imgFoodBack, imgFood);
	}

	/// <summary>
	/// Turns on a bar's container, background and fill as a group by activating each widget's
	/// GameObject.
	/// </summary>
	private static void ShowWidgets(params UIWidget[] widgets)
	{
		for (int i = 0; i < widgets.Length; i++)
		{
			widgets[i].gameObject.active = true;
		}
	}

	public void ShowMountButton()
	{
		NGUITools.SetActive(objBtMount, true);
	}

	public void SetBossHealthVisibility(bool isVisible)
	{
		isBossHealthVisible = isVisible;
		ojBossHealth.active = isVisible;
	}

	public void SetBossHealth(float ratio)
	{
		imgBossHealth.fillAmount = ratio;
	}

	public void ShowShortPackage()
	{
		NGUITools.SetActive(ojShortPackage, true);
		InitialItemPackage();
	}

	public void HideShortPackage()
	{
		NGUITools.SetActive(ojShortPackage, false);
	}

	/// <summary>
	/// Redraws every hot-bar slot from the package, then highlights only currentSelect; a
	/// currentSelect outside the slot range leaves every slot unselected.
	/// </summary>
	public void InitialItemPackage()
	{
		RefreshShortPackage();
		for (int i = 0; i < itemEntrys.Length; i++)
		{
			if (i == currentSelect)
			{
				itemEntrys[i].SetSelected();
			}
			else
			{
				itemEntrys[i].SetUnselected();
			}
		}
	}

	public void RefreshShortPackage()
	{
		ItemPackage itemPackage = MonoInstance<World>.instance.itemPackage;
		for (int i = 0; i < itemEntrys.Length; i++)
		{
			// Slot i shows package entry i, so the hot-bar shows the first itemEntrys.Length
			// package entries.
			UIChestPackage.ShowEntry(itemEntrys[i], itemPackage.GetItemPackageEntry(i));
		}
	}

	public void SetSelect(int index, bool isClick)
	{
		if (isClick)
		{
			MonoInstance<AudioManager>.instance.PlayButtonSound();
		}
		// The index is stored before the redraw, because InitialItemPackage and ResetSelectItem
		// both read currentSelect.
		currentSelect = index;
		InitialItemPackage();
		ResetSelectItem();
	}

	// The selected slot's content may have changed: hand the world what it holds now.
	public void ResetSelectItem()
	{
		MonoInstance<World>.instance.OnSetItemSelect(currentSelect);
	}
}
