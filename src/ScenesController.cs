/*
 * Tracks the active and previous Unity scene, loads scenes either at once or after saving given
 * objects' state, and switches screens inside a scene registered as multi-screen. Static fields
 * hold the scene names and the active multi-screen object. ToScenes updates them before the load
 * is requested, then logs analytics. The instance methods run coroutines that load scenes
 * additively and wait for a GameObject named after each scene before invoking a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Linq;

public class ScenesController : Singleton<ScenesController>
{
	public const string SCENES_INIT = "InitSplash";
	public const string SCENES_SIGN_IN = "SignIn";
	public const string SCENES_SIGN_UP = "SignUp";
	public const string SCENES_HEXAGON_MAP = "HexagonMap";
	public const string SCENES_CHARACTER_SELECT = "CharacterSelect";

	private static string previousScenes = string.Empty;
	private static string currentScenes = SCENES_INIT;

	public static MultiScreenScenes currentMultiScreenScenes;
	public static string currentScreenName = string.Empty;

	private static ScenesHexagonMap scenesMap = new ScenesHexagonMap();

	/// <summary>
	/// Only scenesMap is registered, so IsMultiScreenScenes is true only for its sceneName.
	/// </summary>
	private static List<MultiScreenScenes> multiScreenScenesList = new List<MultiScreenScenes>()
	{
		scenesMap
	};

	public static string CurrentScene {
		get { return currentScenes; }
	}

	public static string CurrentSceneScreen {
		// For a multi-screen scene this returns the screen name instead of the scene name.
		get { return IsMultiScreenScenes (currentScenes) ? currentScreenName : currentScenes; }
	}

	public static bool IsMultiScreenScenes(string scenes)
	{
		foreach (MultiScreenScenes multiscreenScenes in multiScreenScenesList) 
		{
			if (scenes == multiscreenScenes.sceneName)
				return true;
		}

		return false;
	}

	public static bool IsCurrentScene(string scenes)
	{
		return currentScenes == scenes;
	}

	public static bool IsPreviousScene(string scenes)
	{
		return previousScenes == scenes;
	}

	public static void ToScenes (string scenesName, GameObject[] objects = null)
	{
		// Asking for the scene already recorded as current does nothing, so this call never
		// reloads it.
		if (currentScenes == scenesName)
			return;

		// The previous name is read from the loaded level, not from currentScenes, and Back
		// returns to it.
		previousScenes = Application.loadedLevelName;
		currentScenes = scenesName;

		// With objects given, the load waits until every save promise resolves, but the names and
		// analytics below are updated straight away.
		if (objects != null) {
			var objs = objects.Select (go => Singleton<StateManager>.Instance.SaveState (go));

			RSG.Promise.All (objs).Then (() => {
				Application.LoadLevel (scenesName);
			});
		} else {
			Application.LoadLevel (scenesName);
		}

		// This runs right after the load is requested, before a deferred load has happened.
		switch (scenesName) {
		case SCENES_HEXAGON_MAP:
			currentMultiScreenScenes = scenesMap;
			currentMultiScreenScenes.InitScreen ();

			currentScreenName = currentMultiScreenScenes.currentScreen;           
			Singleton<AudioController>.Instance.PlayMainMenuBgMusic ();

			Singleton<AnalyticsManager>.Instance.Log (Valderix.AnalyticsScreens.EnterScreen (currentScreenName));
			break;
		default:
			Singleton<AnalyticsManager>.Instance.Log (Valderix.AnalyticsScreens.EnterScreen (scenesName));
			break;
		}
	}

	public static void Back()
	{
		ToScenes(previousScenes);
	}

	public void BackToPreviousScreen()
	{
		// This needs currentMultiScreenScenes, which ToScenes sets only when entering
		// SCENES_HEXAGON_MAP.
		currentScreenName = currentMultiScreenScenes.previousScreen;
		currentMultiScreenScenes.BackToScreen();
	}

	public void SwitchScreen(string fromScreenName, string toScreenName)
	{
		currentScreenName = toScreenName;
		currentMultiScreenScenes.SwitchScreen (fromScreenName, toScreenName);
	}

	public void ToSceneAsync (string sceneName)
	{
		StartCoroutine (PreLoadScene (sceneName, null));
	}

	public IEnumerator PreLoadScene(string sceneName, UnityAction function)
	{
		AsyncOperation op = Application.LoadLevelAdditiveAsync(sceneName);
		// With activation held, Unity's progress stops at 0.9, so the first loop waits for loading
		// and the second for activation.
		op.allowSceneActivation = false;
		while (op.progress < 0.9f)
		{
			yield return new WaitForEndOfFrame();
		}
		op.allowSceneActivation = true;
		while (op.progress < 1.0f)
		{
			yield return new WaitForEndOfFrame();
		}

		// The loaded scene must contain an object with the scene's name, or this loop never ends.
		while(GameObject.Find(sceneName) == null)
		{
			yield return new WaitForEndOfFrame();
		}

		if(function != null)
			function.Invoke();
	}

	public void AddScenes(List<string> scenes, UnityAction function)
	{
		StartCoroutine( AddScenesAsync (scenes, function ));
	}

	private IEnumerator AddScenesAsync (List<string> scenes, UnityAction function)
	{
		// Scenes load one at a time in list order. An empty list invokes the callback at once.
		foreach (var scene in scenes) 
		{
			var op = Application.LoadLevelAdditiveAsync (scene);
			op.allowSceneActivation = false;
			while (op.progress < 0.9f) 
			{
				yield return new WaitForEndOfFrame ();
			}

			op.allowSceneActivation = true;
			while (op.progress < 1.0f) 
			{
				yield return new WaitForEndOfFrame ();
			}

			while(GameObject.Find(scene) == null)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		//after load all scenes, just do play other act
		if (function != null)
			function.Invoke ();
	}
}
