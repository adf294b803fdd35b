// Stand-in for ShareSDK for Unity (cn.sharesdk.unity3d; QQ/WeChat sign-in): no network. A test names the user
// who signs in with ShareSDK.TestUser (user id); Authorize then answers through authHandler (via EngineLoop.Post)
// with Success, and GetAuthInfo gives {userID, openid, token "<platform>-token-<id>", nickname}; with no
// TestUser it answers Cancel. Calls records "Authorize QQ" etc.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
	public enum ResponseState { Begin, Success, Fail, Cancel }

	public enum PlatformType { Unknown = 0, WeChat = 22, QQ = 24 }

	public class ShareSDK : MonoBehaviour
	{
		public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

		public static string TestUser;
		public static readonly List<string> Calls = new List<string>();

		public EventHandler authHandler;

		readonly Dictionary<PlatformType, Hashtable> authorized = new Dictionary<PlatformType, Hashtable>();
		int lastRequest;

		public int Authorize(PlatformType platform)
		{
			Calls.Add("Authorize " + platform);
			int request = ++lastRequest;
			string user = TestUser;
			EngineLoop.Post(() => {
				Hashtable data = null;
				if (user != null) {
					data = new Hashtable { { "userID", user }, { "openid", user }, { "nickname", user },
						{ "token", platform + "-token-" + user } };
					authorized[platform] = data;
				}
				if (authHandler != null) authHandler(request, user == null ? ResponseState.Cancel : ResponseState.Success, platform, data);
			});
			return request;
		}

		public Hashtable GetAuthInfo(PlatformType platform)
		{
			Hashtable data;
			return authorized.TryGetValue(platform, out data) ? data : new Hashtable();
		}
	}
}
