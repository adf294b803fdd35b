/*
 * Drives the splash scene: a looping opening animation runs while network checks, server config
 * refresh and automatic sign-in proceed in the background. The two meet through the shared _done
 * flag and _toScenes target scene. Background work ends by setting both, either to the scene
 * returned by the character check or to SignIn. After each GROW animation the loop checks _done
 * and moves to the target scene. For SignIn it first asks for a region when one is needed, and the
 * region modal's callback then finishes the move.
 */
using Valderix;
using AnalyticsEvents = Valderix.AnalyticsEvents;
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitSplashController : MonoBehaviour {
	public OpenAnimationPlayer openAnimationPlayer;
	public ModalChooseRegion modalChooseRegion;
	public bool _done = false;

	private string _toScenes = string.Empty;

	private void Start() {
		AnalyticsManager.Instance.Log(AnalyticsScreens.EnterScreen("InitSplash"));
		AnalyticsManager.Instance.Log( AnalyticsEvents.AppEvents.AppStart() );
		modalChooseRegion.AddOnRegionChoosed( onRegionChoosed );
		BackgroundWork();
		playOpeningAnimationAndCheckComplete();
	}

	public void SetToSignIn( string errorMsg ) {
			_done = true;
			_toScenes = "SignIn";

	}

	private IPromise SetToMap() {
		return CharacterManager.Instance.CharacterCheck().Then( sceneName => {
			_toScenes = sceneName;
			// _toScenes is set before _done, so the animation loop never sees _done true with a
			// stale target.
			_done = true;
			return Promise.Resolved();
		} );

	}

	private void onRegionChoosed(string region) {
		// Acts only when the splash is headed to SignIn; the region modal itself stores the valid
		// region in preferences.
		if ( BuildConfig.Instance.IsValidRegion( region ) &&
			_toScenes == "SignIn") {
			ScenesController.ToScenes( _toScenes );
		}
	}

	private IPromise playOpeningAnimationAndCheckComplete() {
        return openAnimationPlayer.PlayOpeningAnimation( OpenAnimationPlayer.ANIMATION.GROW ).Then( () => {
            // Until background work finishes, each GROW is followed by SHRINK and the method calls
            // itself again, so the animation repeats in cycles.
            if ( !_done ) {
                return openAnimationPlayer.PlayOpeningAnimation( OpenAnimationPlayer.ANIMATION.SHRINK ).Then( playOpeningAnimationAndCheckComplete );
            }
			if(_toScenes != "SignIn") {
				return Promise.Resolved().Then(() =>{
					ScenesController.ToScenes( _toScenes );
				});
			}
			return handleBeforeSignIn();
        } );
	}

	private IPromise handleBeforeSignIn() {
		var needChooseRegion = AppInfo.NeedChooseRegion();

		var animation = needChooseRegion ? OpenAnimationPlayer.ANIMATION.STOP_TWINKLE : OpenAnimationPlayer.ANIMATION.NONE;


		return openAnimationPlayer.PlayOpeningAnimation( animation ).Then( () => {
			if ( needChooseRegion ) {
				modalChooseRegion.Show();
			} else {
				ScenesController.ToScenes( _toScenes );
			}
		} );
	}

	private void BackgroundWork() {

		NetworkUtil.Instance.CheckNetworkBeforeAction( onNetworkCheckSuccess );
		NetworkUtil.Instance.StartCheckNetworkPeriodically();
		AudioController.Instance.RestoreFromPreference();
		WebViewManager.Instance.Construct();
	}

	private void tryToSignIn() {
		if (PreferenceManager.HasUserDataInPref()) {
			AccountProviderManager.Instance.AutoSignIn().Then( () => {
				return SetToMap();
			}).Then( () => {
				AnalyticsManager.Instance.Log( AnalyticsEvents.SignInEvents.AutoSignInSuccess( UserManager.Instance.CurrentGc().id ) );
			} ).Catch( (err) => {
				AccountProviderManager.Instance.SignOut();
				AnalyticsManager.Instance.Log( AnalyticsEvents.SignInEvents.AutoSignInFailed() );
				SetToSignIn(err.Message);
			} );
		}else{
			SetToSignIn(string.Empty);
		}
		// Init tasks are queued right away, not after the asynchronous sign-in settles.
		runInitTasks();
	}

	private void runInitTasks() {
		DaltetoTask tasks = new DaltetoBatchTaskUnordered( new List<DaltetoTask> {
				TaskSchedule.RefreshRemoteServerConfig()
				} );
		GlobalTaskExecuter.Instance.RunTasks( tasks );
	}

	private void onNetworkCheckSuccess() {
		RemoteServerConfig.Instance.RefreshServerConfig().Then( () => {
			if ( RemoteServerConfig.Instance.hasNewVersion ) {
				RemoteServerConfig.Instance.ShowNewVersionTip( tryToSignIn );
			} else {
				tryToSignIn();
			}
		} );
	}
}
