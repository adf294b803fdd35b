// The scenes the example builds (scenes are engine assets and not written): the objects each one places,
// with the inspector values the scripts expect.
using UnityEngine;

public static class Scenes
{
	public const string InitSplash = "InitSplash";

	// The objects every scene of the game holds: the controllers, the modals and the page's web view.
	public static void Common(int countryIndex = 0, int environmentIndex = 0)
	{
		SceneKit.Add<GameController>();
		SceneKit.Add<SceneStarter>();
		SceneKit.Add<AnalyticsManager>();
		BuildConfig config = SceneKit.Add<BuildConfig>();
		config.CountryIndex = countryIndex;
		config.EnvironmentIndex = environmentIndex;
		AppInfo info = SceneKit.Add<AppInfo>();
		info.ProductName = "Game";
		info.BundleVersion = "1.0.0";
		info.BundleVersionCode = "1";
		info.BundleIdentifier = "com.example.game";
		ModalFactory factory = SceneKit.Add<ModalFactory>();
		string[] names = { "ModalTip", "ModalConfirm", "ModalMessage", "ModalError", "ModalLoading", "ModalLoadingProgress" };
		factory.modals = System.Array.ConvertAll(names, name => SceneKit.Add<Modal>(name, factory.transform));
		SceneKit.Wire(factory.modals[5].gameObject.AddComponent<LoadingProgress>());
		new GameObject("ModalBackground", typeof(RectTransform), typeof(UnityEngine.UI.Image)).transform.SetParent(factory.modals[4].transform, false);
		// The mixer is an asset that every scene shares.
		var mixer = Resources.Load("Audios/Mixer") as UnityEngine.Audio.AudioMixer;
		if (mixer == null) Resources.Register("Audios/Mixer", mixer = new UnityEngine.Audio.AudioMixer());
		SceneKit.Add<AudioController>().audioMixer = mixer;
		new GameObject("PureWebview").tag = WebViewManager.PURE_WEB_VIEW_TAG_NAME;
	}

	public static void Register(int countryIndex = 0, int environmentIndex = 0)
	{
		EngineLoop.RegisterScene(InitSplash, () => {
			Common(countryIndex, environmentIndex);
			SceneKit.Add<InitSplashController>();
		});
	}
}
