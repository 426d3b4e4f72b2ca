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
	}
}
