using System;
using RSG;
using Valderix.AnalyticsEvents;

// Signs the player in through one of the providers, again at start with the stored one, and out.
public class AccountProviderManager : Singleton<AccountProviderManager> {
	// NONE: no sign-in decided yet (app start, a sign-in under way, or a scene reload).
	private enum SignState { NONE, SIGN_IN, SIGN_OUT }

	public ProviderDalteTo providerDalteTo = new ProviderDalteTo();
	public ProviderFacebook providerFacebook = new ProviderFacebook();
	public ProviderGoogle providerGoogle = new ProviderGoogle();
	public ProviderQQ providerQQ = new ProviderQQ();
	public ProviderWeChat providerWeChat = new ProviderWeChat();

	private SignState _state = SignState.NONE;

	public bool IsSignIn {
		get { return _state == SignState.SIGN_IN; }
	}

	public bool IsSignOut {
		get { return _state == SignState.SIGN_OUT; }
	}

	// Sign-in chosen by the player; a failure is shown as a tip and passed on to the caller.
	public IPromise DoSignIn(AccountProvider provider) {
		_state = SignState.NONE;
		Singleton<ModalFactory>.Instance.ShowLoadingModal();
		return provider.SignIn().Then(() => {
			onSignedIn();
			Singleton<ModalFactory>.Instance.HideLoadingModal();
			Singleton<AnalyticsManager>.Instance.Log(SignInEvents.SignInSuccess(Singleton<UserManager>.Instance.CurrentGc().id));
		}).Catch(err => {
			Singleton<ModalFactory>.Instance.HideLoadingModal();
			Singleton<AnalyticsManager>.Instance.Log(SignInEvents.SignInFailed());
			Singleton<ModalFactory>.Instance.ShowTip(err.Message);
			throw err;
		});
	}

	public IPromise DoSignUp(string username, string password) {
		return providerDalteTo.DoSignUp(username, password);
	}

	// Signs in again with the provider of the last sign-in (PreferenceManager.LoginProvider).
	public IPromise AutoSignIn() {
		var providers = new AccountProvider[] { providerDalteTo, providerFacebook, providerGoogle, providerQQ, providerWeChat };
		foreach (AccountProvider provider in providers) {
			if (provider.providerName == PreferenceManager.LoginProvider) {
				_state = SignState.NONE;
				return provider.doAutoSignIn().Then(() => {
					onSignedIn();
				});
			}
		}
		return Promise.Rejected(new Exception("No login provider stored."));
	}

	// Forgets the signed-in player and the stored credentials, and goes back to the first scene,
	// which leads to the sign-in scene (and to the region choice, reset by ClearAll).
	public void SignOut() {
		_state = SignState.SIGN_OUT;
		PreferenceManager.ClearAll();
		Singleton<UserManager>.Instance.ResetCurrentUser();
		Singleton<WebSocketCenter>.Instance.CloseConnection();
		Singleton<NotificationCenter>.Instance.Reset();
		ScenesController.ToScenes(ScenesController.SCENES_INIT);
	}

	// Before a scene reload, which signs in again with the stored credentials.
	public void Reset() {
		_state = SignState.NONE;
	}

	private void onSignedIn() {
		_state = SignState.SIGN_IN;
		Singleton<WebSocketCenter>.Instance.RegisterUser();
		Singleton<NotificationCenter>.Instance.InitWhenUserChange();
	}
}
