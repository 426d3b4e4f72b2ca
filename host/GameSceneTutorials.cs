// The tutorials' part of the scene as the editor holds it: the finger's animation, the skip button (it skips to the
// next tutorial) and the menu at a tutorial's end with its next, stay and quit buttons.
using UnityEngine;

public static partial class GameScene
{
	static partial void WireTutorials(GameSceneController controller)
	{
		TutorialManager tutorial = Shared<TutorialManager>();
		tutorial.tutorialAnimation = Animated("TutorialAnimation", tutorial.transform, "fingerPress", "fingerHoldPress");
		UIButton skip = Button("BtSkip", controller.uiRoot.transform, tutorial.EnterNext);
		Attach<TweenScale>(skip.gameObject).enabled = false;
		tutorial.btSkip = Shared<UIPause>().btSkip = skip.gameObject;
		NGUITools.SetActive(skip.gameObject, false);
		tutorial.quitMenu = Child("QuitMenu", controller.uiRoot.transform).gameObject;
		Button("BtNext", tutorial.quitMenu.transform, tutorial.EnterNext);
		Button("BtStay", tutorial.quitMenu.transform, tutorial.Continue);
		Button("BtQuit", tutorial.quitMenu.transform, tutorial.RecordTutorialQuit).onClick.Add(new EventDelegate(controller.BackToTitle));
		tutorial.quitMenu.SetActive(false);
		// the hot-bar's slots sit in the short package, which a tutorial shows on its own (TutorialSelectItem)
		controller.uiPlaying.ojShortPackage = Child("ShortPackage", controller.uiPlaying.transform).gameObject;
		System.Array.ForEach(controller.uiPlaying.itemEntrys, slot => slot.transform.SetParent(controller.uiPlaying.ojShortPackage.transform, false));
		// the portal panel's list is a scroll view with its own panel, as NGUI's scroll views are (TutorialOpenDungeon redraws it)
		Attach<UIPanel>((Shared<UIPortal>().portalList = Add<UIScrollView>("PortalList", Shared<UIPortal>().transform)).gameObject);
	}
}
