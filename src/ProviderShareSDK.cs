using System;
using System.Collections;
using cn.sharesdk.unity3d;
using RSG;
using UnityEngine;

// Base of the providers that sign in through ShareSDK (China build): its authorization gives the
// player's user id and token on that platform, with which the game server signs the player in.
// The sign-in screen goes on through the after-login callback.
public abstract class ProviderShareSDK : AccountProvider {
	private Action _afterLoginCallback;

	protected abstract PlatformType platform { get; }

	protected abstract ValderixRequest signInRequest(string userId, string token, string userName);

	public void SetAfterLoginCallback(Action callback) {
		_afterLoginCallback = callback;
	}

	public override IPromise doAutoSignIn() {
		return signInWithToken(PreferenceManager.LoginProviderID, PreferenceManager.LoginProviderToken, string.Empty);
	}

	protected override IPromise startSignIn() {
		ShareSDK shareSdk = GameObject.Find("ShareSDK").GetComponent<ShareSDK>();
		return new Promise((resolved, rejected) => {
			shareSdk.authHandler = (reqID, state, type, result) => {
				if (state == ResponseState.Success) {
					resolved();
				} else {
					rejected(new Exception(providerName + " sign-in: " + state));
				}
			};
			shareSdk.Authorize(platform);
		}).Then(() => {
			Hashtable authInfo = shareSdk.GetAuthInfo(platform);
			PreferenceManager.LoginProviderID = Convert.ToString(authInfo["userID"]);
			PreferenceManager.LoginProviderToken = Convert.ToString(authInfo["token"]);
			return signInWithToken(PreferenceManager.LoginProviderID, PreferenceManager.LoginProviderToken, Convert.ToString(authInfo["nickname"]));
		}).Then(() => {
			if (_afterLoginCallback != null) {
				_afterLoginCallback();
			}
		});
	}

	private IPromise signInWithToken(string userId, string token, string userName) {
		return SignInOnServer(signInRequest(userId, token, userName));
	}
}
