// The host's scene builders: what the editor's scenes hold, created as objects with the fields the code uses.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		// The names are the ones Application.LoadLevel receives. Host.Start calls Register before
		// loading "loading", so this must stay ahead of any scene load.
		Application.RegisterScene("loading", BuildLoading);
		Application.RegisterScene("main", BuildMain);
		Application.RegisterScene("interlude", BuildInterlude);
		Application.RegisterScene("game", GameScene.Build);
	}

	/// <summary>
	/// Creates an object named name, parents it under parent when one is given (otherwise it stays
	/// at the root), and returns the new T component.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		return go.AddComponent<T>();
	}

	static void BuildLoading()
	{
		Debug.Log("[host] scene \"loading\"");
		UIRoot uiRoot = Add<UIRoot>("UI Root");
		// The controller gets the root created just above.
		Add<LoadingSceneController>("LoadingSceneController").uiRoot = uiRoot;
	}

	static void BuildMain()
	{
		Debug.Log("[host] scene \"main\"");
		Add<TitleMenu>("TitleMenu");
	}

	static void BuildInterlude()
	{
		Debug.Log("[host] scene \"interlude\"");
		UIRoot uiRoot = Add<UIRoot>("UI Root");
		InterludeController controller = Add<InterludeController>("InterludeController");
		controller.uiRoot = uiRoot;
		controller.progressBar = Add<UISlider>("ProgressBar", uiRoot.transform);
		// The progress bar starts hidden, and the tips label beside it is left active.
		controller.progressBar.gameObject.SetActive(false);
		controller.txtTips = Add<UILabel>("TxtTips", uiRoot.transform);
	}
}
