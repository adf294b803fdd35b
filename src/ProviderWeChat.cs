/*
 * Gives the ShareSDK sign-in base the WeChat platform and builds the WeChat open-id request from
 * user id, token and name.
 */
using cn.sharesdk.unity3d;

public class ProviderWeChat : ProviderShareSDK {
	public const string NAME = "ProviderWeChat";

	public override string providerName {
		get { return NAME; }
	}

	protected override PlatformType platform {
		get { return PlatformType.WeChat; }
	}

	protected override ValderixRequest signInRequest(string userId, string token, string userName) {
		return APIOpenID.WeChatSignIn(userId, token, userName);
	}
}
