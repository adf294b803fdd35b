// Stand-in for Google Play Games plugin (GooglePlayGames) and the Google Play services binding type that
// src/Com/Google/.../ResultCallback.cs names. No network: a test names the Google user who signs in with
// PlayGamesPlatform.TestUser (user id). Authenticate answers through EngineLoop.Post (false with no TestUser);
// then the id token is "google-token-<id>" and each sign-in gives a fresh one-time server auth code
// "google-code-<id>-<n>". Calls records each Authenticate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static string TestUser;
		public static readonly List<string> Calls = new List<string>();
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		string user;
		int signIns;

		public void Authenticate(Action<bool> callback)
		{
			Calls.Add("Authenticate");
			string name = TestUser;
			EngineLoop.Post(() => {
				user = name;
				signIns++;
				callback(name != null);
			});
		}

		public string GetUserId()
		{
			return user;
		}

		public string GetIdToken()
		{
			return user == null ? null : "google-token-" + user;
		}

		public string GetServerAuthCode()
		{
			return user == null ? null : "google-code-" + user + "-" + signIns;
		}
	}
}
