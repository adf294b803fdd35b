/*
 * Handles app-wide input and lifecycle. Escape raises the static Escape event in every scene
 * except InitSplash, and on the SignIn scene also asks to quit. Pauses and resumes are logged to
 * analytics with the current screen.
 */
using UnityEngine;
using Valderix.AnalyticsEvents;

public class GameController : Singleton<GameController>
{
	public delegate void OnEscape();
	public static event OnEscape Escape;
	
	void Update()
	{
		if(!ScenesController.IsCurrentScene("InitSplash") && Input.GetKeyDown(KeyCode.Escape))
		{
			if(Escape != null) Escape();
			switch (ScenesController.CurrentScene)
			{
				// Only SignIn leads to quitting; the other listed scenes get nothing beyond the
				// Escape event.
				case "SignIn": QuitGame(); break;
				case "SignUp": break;
				case "HexagonMap": break;
			}
		}
    }

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			Singleton<AnalyticsManager>.Instance.Log(AppEvents.AppSuspend(ScenesController.CurrentSceneScreen));
		}
		else
		{
			Singleton<AnalyticsManager>.Instance.Log(AppEvents.AppResume(ScenesController.CurrentSceneScreen));
		}
	}

	public static void ForceQuitGame()
	{
		Singleton<AnalyticsManager>.Instance.Log(AppEvents.AppQuit());
		Application.Quit();
	}

	public static void QuitGame()
	{
		// ForceQuitGame runs only if the user confirms in the Yes/No dialog.
		Singleton<ModalFactory>.Instance.ShowConfirm(Modal.ConfirmType.YesNo, I2.Loc.ScriptLocalization.Get("Global/QuitConfirm"), () => 
		{
			ForceQuitGame();
		});
	}
}
