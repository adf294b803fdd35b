/*
 * Account provider that signs in with a username and password through the request manager. On
 * success it stores the credentials in preferences and then hands off to the base class's sign-in
 * handling.
 */
using RSG;

public class ProviderDalteTo : AccountProvider 
{
	public const string NAME = "DalteTo";

	private string username = string.Empty;
	private string password = string.Empty;

	public ProviderDalteTo() {}

	public ProviderDalteTo(string username, string password)
	{
		SetUserInfo(username, password);
	}

	public override string providerName {
		get { return NAME; }
	}

	public void SetUserInfo(string aUsername, string aPassword)
	{
		// Usernames are lowercased, so "Alice" and "alice" are sent identically. aUsername must
		// not be null, or ToLower throws.
		username = aUsername.ToLower();
		password = aPassword;
	}

	public override IPromise doAutoSignIn()
	{
		SetUserInfo(PreferenceManager.Account, PreferenceManager.Password);
		return startSignIn();
	}

	public IPromise DoSignUp(string username, string password)
	{
		ValderixRequest request = APIBase.SignUp(username, password);
		return Singleton<RequestManager>.Instance.DoQuery(request).Then(response => {
			return Promise.Resolved();
		}).Catch((err) => {
			throw err;
		});
	}

	protected override IPromise startSignIn()
	{
		ValderixRequest request = APIBase.SignIn(username, password);
		return Singleton<RequestManager>.Instance.DoQuery(request).Then(response => {
			// Credentials are saved only after the query succeeds. They must be saved before the
			// webview URL is built, because that URL reads them back from preferences.
			PreferenceManager.Account = username;
			PreferenceManager.Password = password;
			return OnSignInSuccess(response, getSignInUrlForWebviewLogin());
		});
	}

	private string getSignInUrlForWebviewLogin()
	{
		return APIBase.MODULE + "sign_in" + "?account=" + System.Uri.EscapeDataString(PreferenceManager.Account) + "&password=" + System.Uri.EscapeDataString(PreferenceManager.Password);
	}
}
