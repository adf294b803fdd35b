/*
 * Runs the Facebook SDK's init and login, stores the returned token, user id and round-trip ("o")
 * expiry text in PreferenceManager, and then hands token and id to SignInOnServer; auto sign-in
 * skips the SDK and reuses the stored pair.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using RSG;

// Signs in with the player's Facebook account: the Facebook login gives a token and user id, with
// which the game server signs the player in.
public class ProviderFacebook : AccountProvider {
	public const string NAME = "Facebook";

	private static readonly List<string> PERMISSIONS = new List<string> { "public_profile", "email" };

	public override string providerName {
		get { return NAME; }
	}

	public override IPromise doAutoSignIn() {
		// Takes whatever the last interactive sign-in stored; the stored expiry is not consulted
		// here.
		return signInWithToken(PreferenceManager.LoginProviderToken, PreferenceManager.LoginProviderID);
	}

	protected override IPromise startSignIn() {
		return new Promise((resolved, rejected) => {
			// Login is requested only from Init's completion callback, so the SDK has finished
			// initialising first.
			FB.Init(() => {
				FB.LogInWithReadPermissions(PERMISSIONS, result => {
					if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
						// Nothing is stored on cancel or error, so the earlier saved token stays
						// in place.
						rejected(new Exception(result.Cancelled ? "Facebook sign-in cancelled." : result.Error));
						return;
					}
					PreferenceManager.LoginProviderToken = result.AccessToken.TokenString;
					PreferenceManager.LoginProviderID = result.AccessToken.UserId;
					PreferenceManager.LoginProviderTokenExpireDatetime = result.AccessToken.ExpirationTime.ToString("o");
					resolved();
				});
			});
		}).Then(() => {
			// Runs only if the login promise resolved; a rejection skips the server call and
			// passes straight through.
			return signInWithToken(PreferenceManager.LoginProviderToken, PreferenceManager.LoginProviderID);
		});
	}

	private IPromise signInWithToken(string token, string userId) {
		return SignInOnServer(APIOpenID.FacebookSignIn(token, userId));
	}
}
