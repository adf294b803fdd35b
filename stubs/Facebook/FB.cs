// Stand-in for the Facebook SDK for Unity (Facebook.Unity): no network. A test names the Facebook user who
// signs in with FB.TestUser (user id); the login then hands out AccessToken{UserId, TokenString "fb-token-<id>"}.
// With no TestUser the login reports Cancelled. Callbacks run through EngineLoop.Post; FB.Calls records the calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public string UserId { get; private set; }

		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = permissions;
		}
	}

	class LoginResult : ILoginResult
	{
		public AccessToken AccessToken { get; set; }
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
	}

	public static class FB
	{
		public static string TestUser;
		public static readonly List<string> Calls = new List<string>();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// onHideUnity and authResponse are ignored in this stub; the Facebook SDK calls
		/// onHideUnity when its own dialogs hide or show the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			Calls.Add("Init");
			EngineLoop.Post(() => {
				IsInitialized = true;
				if (onInitComplete != null) onInitComplete();
			});
		}

		/// <summary>
		/// Login works here without FB.Init having been called, unlike the Facebook SDK, which
		/// throws then.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Calls.Add("LogInWithReadPermissions");
			string user = TestUser;
			EngineLoop.Post(() => {
				var result = new LoginResult { Cancelled = user == null, ResultDictionary = new Dictionary<string, object>() };
				if (user != null) {
					result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken("fb-token-" + user, user,
						DateTime.UtcNow.AddDays(60), permissions ?? new string[0]);
					result.ResultDictionary["user_id"] = user;
					result.ResultDictionary["access_token"] = result.AccessToken.TokenString;
				}
				result.RawResult = result.Cancelled ? "{\"cancelled\":true}" : "{\"user_id\":\"" + user + "\"}";
				if (callback != null) callback(result);
			});
		}
	}
}
