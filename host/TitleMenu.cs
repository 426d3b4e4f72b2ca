// The title screen's part ("main" scene), whose code is not in the game's files: it takes the world or
// tutorial chosen on the command line into GlobalData and goes on to the interlude, as the menu would.
// Back at the title later (after "back to title" or the end of a tutorial), nobody chooses again: the run ends.
using UnityEngine;

public class TitleMenu : MonoBehaviour
{
	public static bool hasChosen = false;

	private void Start()
	{
		if (hasChosen)
		{
			Debug.Log("[host] back at the title");
			Application.Quit();
			return;
		}
		hasChosen = true;
		GlobalData.worldID = Host.options.worldID;
		GlobalData.isTutorial = Host.options.isTutorial;
		GlobalData.mapSizeLevel = Host.options.mapSizeLevel;
		GlobalData.interludeType = GlobalData.InterludeType.ToGame;
		Debug.Log("[host] " + (GlobalData.isTutorial ? "tutorial " : "world ") + GlobalData.worldID + " chosen");
		Application.LoadLevel("interlude");
	}
}
