/*
 * Gives the ShareSDK sign-in base the QQ platform and builds the QQ open-id request from user id,
 * token and name.
 */
using cn.sharesdk.unity3d;

public class ProviderQQ : ProviderShareSDK {
	public const string NAME = "QQ";

	public override string providerName {
		get { return NAME; }
	}

	protected override PlatformType platform {
		get { return PlatformType.QQ; }
	}

	protected override ValderixRequest signInRequest(string userId, string token, string userName) {
		return APIOpenID.QQSignIn(userId, token, userName);
	}
}
