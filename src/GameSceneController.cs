/*
 * Runs the in-game screen: the UI panels, the loading progress bar, the night black mask, fog
 * distances and the revive flow. Start adapts the UI scale and shows loading tips, and outside the
 * tutorial it leaves only the playing HUD visible. Most Show methods open a panel only while the
 * HUD is active and hide the HUD while the panel is open. The matching Hide methods bring the HUD
 * back, or defer to TutorialManager in the tutorial. In Update, Escape closes the topmost panel by
 * a fixed priority, and pausing and resuming stop and restart TimeManager.
 */
using System;
using UnityEngine;

public class GameSceneController : MonoInstance<GameSceneController>
{
	/// <summary>
	/// Set in Start and used by BackToTitle to save the world.
	/// </summary>
	private World world;

	public NewUIPlaying uiPlaying;

	public NewUIPackage uiPackage;

	public NewUIConverter uiConverter;

	public UIMessage uiMessage;

    public UIPause uiPause;

	public UIShop uiShop;

	public UIChest uiChest;

	public UIPortal uiPortal;

    public UIRevive uiRevive;

	public UIPurchaseComfirmation uiPurchaseComfirmation;

	public UIInAppPurchase uiInAppPurchase;

	public UIRoot uiRoot;

	public UIVideoComfirmation uiVideoComfirmation;

	public UIVideoComfirmation uiVideoReward;

	public NewUITabItems uiTabItems;
	/// <summary>
	/// Black mask appearing when dawn is coming.
	/// </summary>
	public UISprite blackMask;
	/// <summary>
	/// TweenAnimation of Black mask
	/// </summary>
	public TweenAlpha blackMaskTweener;

	public Color grassColor;

	public Color grassLandColor;

	public Color leavesColor;

	public Color brickColor;

	public Color[] woodColor;

	public Color corrodedGrassColor;

	public Color corrodedLeavesColor;

	public Color corrodedWoodColor;

	public Color globalColor;

	public DiggingProgress diggingProgress;

	public UIGainMagic uiGainMagic;

	public UISlider progressBar;
	public GameObject uiProgress;
    public UILabel txtTips;

    public AdDisplayManager adDisplayManager;

	// Use this for initialization
	private void Start ()
	{
		// Runs first, so the UI root height is already set when any panel is shown.
		AdaptiveUI ();
		world = MonoInstance<World>.instance;

		NGUITools.SetActive (uiProgress, true);
        txtTips.text = GlobalStringManager.tips.Current;
		// Created here rather than assigned in the scene; Update and ShowRevive use it.
		adDisplayManager = new AdDisplayManager ();

		if (world.isTutorial) {
			// The tutorial leaves the panels as they are and returns before showing the HUD.
			return;
		}

		uiPackage.Hide ();
		uiConverter.Hide ();
        uiPause.Hide();
		uiShop.Hide ();
		uiChest.Hide ();
		uiPortal.Hide ();
        uiRevive.Hide();
		uiPurchaseComfirmation.Hide ();
		uiPlaying.Show ();
	}

	private void AdaptiveUI()
	{
		int width = 800;
		int height = 480;
		if (uiRoot != null) {
			// Compares height-to-width ratios against 480/800 = 0.6. A taller screen keeps the
			// 800-unit width and grows the height: 1024x768 gives 0.75, so manualHeight =
			// 800/1024*768 = 600. A 1920x1080 screen gives 0.5625 and keeps 480.
			if(Convert.ToSingle(UnityEngine.Screen.height) / UnityEngine.Screen.width > Convert.ToSingle(height)  / width) {
				uiRoot.manualHeight = Mathf.RoundToInt(Convert.ToSingle(width) / UnityEngine.Screen.width * UnityEngine.Screen.height);
			} else {
				uiRoot.manualHeight = height;
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		// Escape does nothing in the tutorial or before the world has loaded.
		if (MonoInstance<World>.instance.isTutorial || !MonoInstance<World>.instance.isLoaded)
			return;
		// Press escape to quit app or go back to last panel
		if (UnityEngine.Input.GetKeyDown (KeyCode.Escape)) {
			// Only the first active panel in this order is handled on each press, so dialogs and
			// the full-screen ad close before the panels beneath them. Escape on the bare HUD
			// pauses the game.
			if(uiVideoReward.gameObject.active){
				uiVideoReward.Hide();
			} else if (uiVideoComfirmation.gameObject.active) {
				uiVideoComfirmation.Hide();
			} else if(adDisplayManager.isShowFullScreen){
				adDisplayManager.HideFullScreenAd ();
			} else if (uiPause.gameObject.active) {
				OnResume ();
			} else if (uiInAppPurchase.gameObject.active) {
				uiInAppPurchase.Hide();
			} else if (uiPurchaseComfirmation.gameObject.active) {
				uiPurchaseComfirmation.Hide ();
			} else if (uiPackage.gameObject.active) {
                uiPackage.HideUIPackage();
			} else if (uiChest.gameObject.active) {
				HideChestInterface ();
			} else if (uiConverter.gameObject.active) {
				// An open fuel dialog closes on its own first, and a second press exits the
				// converter.
				if (uiConverter.isShowingDialogFuel) {
					uiConverter.HideDialogFuel ();
				} else {
					uiConverter.HandleExitEvent ();
				}
			} else if (uiPortal.gameObject.active) {
				HidePortalInterface ();
			} else if (uiShop.gameObject.active) {
				uiShop.HandleExitEvent ();
			} else if (uiPlaying.gameObject.active) {
				OnPause ();
			}
		}
	}
	public void ShowMissionDescription(Mission mission)
	{
		uiMessage.ShowMessage(mission.GetDescription(), false);
	}
	public void ShowMissionCompleted(Mission mission)
	{
		uiMessage.ShowMessage(mission.GetDescription() + " is completed", true);
	}

	/// <summary>
	/// Raises the pause event.
	/// </summary>
	public void OnPause() {
		uiPause.Show ();
		MonoInstance<TimeManager>.instance.Stop ();
		uiPlaying.ClearMissionHint ();
	}

	/// <summary>
	/// Raises the resume event.
	/// </summary>
	public void OnResume() {
		uiPause.Hide ();
		MonoInstance<TimeManager>.instance.Resume ();
	}

	public void ShowFurnanceInterface(AABB aabb, bool isOven) {
		// Ignored unless the HUD is showing, so a second panel cannot open on top of another.
		if (uiPlaying.gameObject.active == false) {
			return ;
		}
		if (uiConverter.gameObject.active == false) {
			ItemTimedConverter converter = MonoInstance<World>.instance.itemConverterCtrl.GetItemConverterByAABB (aabb);
			if (converter != null) {
				uiPlaying.Hide();
				uiConverter.ShowItemConverter (converter, isOven);
			} else {
				uiMessage.ShowErrorMessage (GlobalStringManager.dict["error_data_missing"]);
			}
		}
	}

	public void ShowCraftingInterface() {
		if (uiPlaying.gameObject.active == false) {
			return ;
		}
		if (uiPackage.gameObject.active == false) {
			uiPlaying.Hide();
			uiPackage.ShowCrafting ();
		}
	}

	public void ShowPortalInterface(Vector3i key) {
		if (uiPlaying.gameObject.active == false) {
			return ;
		}
		if (uiPortal.gameObject.active == false) {
			uiPlaying.Hide ();
			uiPortal.Show (key);
		}
	}

	public void ShowPortalBossInterface() {
		if (uiPlaying.gameObject.active == false) {
			return ;
		}
		if (uiPortal.gameObject.active == false) {
			uiPlaying.Hide ();
			uiPortal.ShowInBossStage ();
		}
	}

	public void HidePortalInterface() {
		uiPortal.Hide ();
		if (MonoInstance<World>.instance.isTutorial) {
			// In the tutorial, TutorialManager restores its own version of the HUD.
			MonoInstance<TutorialManager>.instance.ShowUIPlaying ();
		} else {
			uiPlaying.Show ();
		}
	}

	/// <summary>
	/// Shows the chest interface.
	/// </summary>
	/// <param name="key">The key of chest package.</param>
	public void ShowChestInterface(Vector3i key) {
		if (uiPlaying.gameObject.active == false) {
			return; 
		}
		// The package is looked up before checking whether the chest panel is already open, so a
		// missing package reports an error either way.
		ItemPackage package = MonoInstance<World>.instance.chestPackageController.GetPackage (key);
		if (package == null) {
			MonoInstance<GameSceneController>.instance.uiMessage.ShowErrorMessage (GlobalStringManager.dict["error_data_missing"]);
			return ;
		}
		if (uiChest.gameObject.active == false) {
			// The shift turns a world position into a chunk index: with 4 bits, x 37 gives chunk 2
			// and x -1 gives chunk -1, because the shift is arithmetic.
			int cx = key.x >> Chunk.SIZE_X_BITS;
			int cz = key.z >> Chunk.SIZE_Z_BITS;
			Chunk chunk = MonoInstance<World>.instance.map.GetChunk (cx, cz);

			uiPlaying.Hide ();
			uiChest.Show (package, chunk );
		}
	}

	public void HideChestInterface() {
		uiChest.Hide ();
		if (MonoInstance<World>.instance.isTutorial) {
			MonoInstance<TutorialManager>.instance.ShowUIPlaying ();
		} else {
			uiPlaying.Show ();
		}
	}

	public void TweenBlackMask() {
		blackMask.enabled = true;
		if (!MonoInstance<World>.instance.isTutorial) {
			uiPlaying.Hide();
		}
		// The tween restarts from its first frame each time, even if it is already playing.
		blackMaskTweener.ResetToBeginning();
		blackMaskTweener.PlayForward ();
	}

	public void HideBlackMask() {
		if (!MonoInstance<World>.instance.isTutorial) {
			// A dead player keeps the HUD hidden after the mask clears.
			if(!MonoInstance<World>.instance.player.IsDead){
				uiPlaying.Show ();
			}
		} else {
			MonoInstance<TutorialManager>.instance.ChangeAfterDark();
		}
		blackMask.enabled = false;
	}

	public void BackToTitle() {
		// The world is saved first; TimeManager is then resumed to undo any Stop from a pause
		// before the interlude scene loads with ToMainUI as its type.
		world.SaveWorldData (true);
		MonoInstance<TimeManager>.instance.Resume ();
		
		GlobalData.interludeType = GlobalData.InterludeType.ToMainUI;
		Application.LoadLevel("interlude");
		Platform.CloseFullScreen();
		Platform.CloseFeatureView();
	}

	public void ShowProgress() {
		NGUITools.SetActive (uiProgress, true);
        // Advances to the next tip, while Start shows the current one.
        txtTips.text = GlobalStringManager.tips.Next;
	}

	public void SetLoadedProgress(float loadedProgress) {
		progressBar.value = loadedProgress;
	}

	public void HideProgress() {
		NGUITools.SetActive (uiProgress, false);
	}

	public void SetRenderLevel(int level) {
		if (MonoInstance<World>.instance.isTutorial) {
			// The tutorial always uses the level 2 distances.
			level = 2;
		}
		// Density is 0.007 in every case, so the levels differ only in the start and end distances
		// that Unity applies in linear fog mode.
		switch (level) {
		case 1:
			RenderSettings.fogDensity = 0.007f;
			RenderSettings.fogStartDistance = 35f;
			RenderSettings.fogEndDistance = 60f;
			break;
		case 2:
			RenderSettings.fogDensity = 0.007f;
			RenderSettings.fogStartDistance = 50f;
			RenderSettings.fogEndDistance = 70f;
			break;
		case 3:
			RenderSettings.fogDensity = 0.007f;
			RenderSettings.fogStartDistance = 10f;
			RenderSettings.fogEndDistance = 20f;
			break;
		default:
			RenderSettings.fogDensity = 0.007f;
			RenderSettings.fogStartDistance = 20f;
			RenderSettings.fogEndDistance = 30f;
			break;
		}
	}

    public void ShowRevive() {
        // Every open panel is closed before the revive screen shows. The package uses its
        // after-death hide, and pause goes through OnResume so TimeManager is restarted.
        if (uiPackage.gameObject.active)
        {
            uiPackage.HideAfterDeath();
        }
        if (uiConverter.gameObject.active)
        {
            uiConverter.Hide();
        }
        if (uiPause.gameObject.active)
        {
            OnResume();
        }
        if (uiShop.gameObject.active)
        {
            uiShop.Hide();
        }
        if (uiChest.gameObject.active)
        {
            uiChest.Hide();
        }

        if (uiPortal.gameObject.active)
        {
            uiPortal.Hide();
        }
        if (uiPlaying.gameObject.active)
        {
            uiPlaying.Hide();
        }
        if (uiPurchaseComfirmation.gameObject.active)
        {
            uiPurchaseComfirmation.Hide();
        }
        uiRevive.Show();
        // A full-screen ad is requested together with the revive screen.
        adDisplayManager.ShowFullScreenAd(true);
    }

    public void HideRevive() {
        uiRevive.Hide();
        // Brings back the HUD that ShowRevive hid.
        uiPlaying.Show();
    }
}
