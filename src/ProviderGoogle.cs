using System;
using GooglePlayGames;
using RSG;

// Signs in with the player's Google Play Games account: its sign-in gives a server auth code and an
// id token, with which the game server signs the player in. The auth code is used once, so a new
// one is asked for before the request is retried and for each automatic sign-in.
public class ProviderGoogle : AccountProvider {
	public const string NAME = "Google";

	public override string providerName {
		get { return NAME; }
	}

	public override IPromise doAutoSignIn() {
		return startSignIn();
	}

	protected override IPromise startSignIn() {
		return authenticate().Then(() => {
			return SignInOnServer(APIOpenID.GoogleSignIn(PlayGamesPlatform.Instance.GetServerAuthCode(), PlayGamesPlatform.Instance.GetIdToken(), beforeRetry));
		});
	}

	private IPromise authenticate() {
		return new Promise((resolved, rejected) => {
			PlayGamesPlatform.Instance.Authenticate(success => {
				if (!success) {
					rejected(new Exception("Google sign-in failed."));
					return;
				}
				PreferenceManager.LoginProviderID = PlayGamesPlatform.Instance.GetUserId();
				resolved();
			});
		});
	}

	private IPromise beforeRetry(ValderixRequest request) {
		return authenticate().Then(() => {
			request.requestUrl = APIOpenID.GoogleSignIn(PlayGamesPlatform.Instance.GetServerAuthCode(), PlayGamesPlatform.Instance.GetIdToken()).requestUrl;
		});
	}
}
