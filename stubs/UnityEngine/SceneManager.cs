// Stand-in for UnityEngine.SceneManagement (the engine's scenes): scenes are built by the builders the host
// registers with EngineLoop.RegisterScene.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		/// <summary>
		/// A scene counts as loaded here whenever it has a name, unlike Unity, which reports the
		/// scene's actual load state.
		/// </summary>
		public bool isLoaded { get { return name != null; } }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { EngineLoop.RequestLoad(sceneName, mode == LoadSceneMode.Additive); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return EngineLoop.RequestLoad(sceneName, mode == LoadSceneMode.Additive); }

		public static Scene GetActiveScene()
		{
			return new Scene { name = Application.loadedLevelName, buildIndex = Application.loadedLevel };
		}
	}
}
