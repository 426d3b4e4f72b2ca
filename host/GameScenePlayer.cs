// The player's panels as the editor wires them: the playing screen's hot-bar, jump and mount buttons,
// and the revive panel's button, which brings the player back at the spawn point and closes the panel.
using UnityEngine;

public static partial class GameScene
{
	static partial void WirePlayer(GameSceneController controller)
	{
		CameraController cameraController = Shared<CameraController>();
		// The camera holder is the CameraController's own transform.
		cameraController.cameraHolder = cameraController.transform;
		IndicatorManager indicators = Shared<IndicatorManager>();
		// The four indicators are children of the manager.
		indicators.indicators = new[] { Child("Indicator", indicators.transform), Child("IndicatorRed", indicators.transform), Child("IndicatorYellow", indicators.transform), Child("IndicatorBlue", indicators.transform) };
		NewUIPlaying playing = controller.uiPlaying;
		playing.itemEntrys = new NewUIItemPackageEntry[6];
		playing.ojShortPackage = Child("ShortPackage", playing.transform).gameObject;
		for (int i = 0; i < playing.itemEntrys.Length; i++)
		{
			// Each hot-bar entry has a durability bar child, a listener and a click event that
			// carries its index i.
			NewUIItemPackageEntry entry = playing.itemEntrys[i] = Add<NewUIItemPackageEntry>("Item" + i, playing.ojShortPackage.transform);
			entry.durabilityBar = Add<NewUIDurabilityBar>("Durability", entry.transform);
			entry.selectSpriteName = "item_selected";
			entry.unselectSpriteName = "item_unselected";
			entry.gameObject.AddComponent<UIEventListener>();
			Attach<UIPlayingItemButtonEvent>(entry.gameObject).index = i;
		}
		// The jump and mount buttons are listener objects that carry their click events.
		Attach<UIPlayingJumpButtonEvent>(Add<UIEventListener>("BtJump", playing.transform).gameObject);
		playing.objBtMount = Add<UIEventListener>("BtMount", playing.transform).gameObject;
		Attach<UIPlayingDismountButtonEvent>(playing.objBtMount);

		UIRevive revive = Shared<UIRevive>();
		revive.coinSpriteName = "coin";
		revive.gemSpriteName = "gem";
		UIButton btRevive = Add<UIButton>("BtRevive", revive.transform);
		// The delegates are named by method string and added in order: on click World's
		// RespawnPlayer runs first, then the controller's HideRevive.
		btRevive.onClick.Add(new EventDelegate(Shared<World>(), "RespawnPlayer"));
		btRevive.onClick.Add(new EventDelegate(controller, "HideRevive"));
	}
}
