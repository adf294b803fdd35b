using RSG;
using SimpleJSON;
using UnityEngine;

// A way of signing in (own account or a social service). Each provider gets its credentials,
// signs in on the game server and hands the reply to OnSignInSuccess, which makes that player the
// current user.
public abstract class AccountProvider {
	public abstract string providerName { get; }

	// Signs in again with what the last sign-in stored, without asking the player.
	public abstract IPromise doAutoSignIn();

	protected abstract IPromise startSignIn();

	public IPromise SignIn() {
		return startSignIn();
	}

	// Sends the provider's sign-in request to the game server and makes the player of its reply the current user.
	protected IPromise SignInOnServer(ValderixRequest request) {
		return Singleton<RequestManager>.Instance.DoQuery(request).Then(response => {
			return OnSignInSuccess(response, request.requestUrl);
		});
	}

	// The reply's data is {"access_token": token, "user": {User}, "gamecharacter": {Gamecharacter} or null}.
	// The rows are written to SQLite, where UserManager looks the current user up.
	protected IPromise OnSignInSuccess(ServerResponse response, string signInUrlForWebview) {
		JSONNode data = response.DataJSONObject();
		PreferenceManager.AccessToken = data["access_token"].Value;
		PreferenceManager.LoginProvider = providerName;
		ORMModel<User>.DeserializeObjectFromJsonString(data["user"].ToString()).Save();
		if (data["gamecharacter"].Count > 0) {
			ORMModel<Gamecharacter>.DeserializeObjectFromJsonString(data["gamecharacter"].ToString()).Save();
		}
		Singleton<UserManager>.Instance.ResetCurrentUser();
		Singleton<WebViewManager>.Instance.InitDaltetoWebview(signInUrlForWebview);
		return Promise.Resolved();
	}

	// Sent as sign_up_info when a sign-in may create the account: where the player signed up from.
	public static string GetSignUpInfoString(string providerName) {
		return "{\"provider\":\"" + providerName + "\",\"platform\":\"" + Application.platform
			+ "\",\"version\":\"" + Singleton<AppInfo>.Instance.BundleVersion + "\"}";
	}
}
