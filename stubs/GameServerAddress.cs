// Stand-in plumbing (not part of any library): the one setting that points the game at this machine.
// GAME_SERVER_URL (e.g. http://127.0.0.1:5080) takes every connection the stand-ins open (BestHTTP,
// WebSocketUnity, Ping), keeping the path and query, like a hosts-file entry. The game's code keeps its URLs.
using System;

public static class GameServerAddress
{
	public const string Setting = "GAME_SERVER_URL";

	public static string Base {
		get { return Environment.GetEnvironmentVariable(Setting); }
	}

	// Sends url to the configured host and port; ws/wss follow http/https of the setting.
	public static Uri Redirect(string url)
	{
		Uri original = new Uri(url);
		if (string.IsNullOrEmpty(Base)) {
			throw new InvalidOperationException(Setting + " is not set: no connection leaves this machine");
		}
		Uri target = new Uri(Base);
		UriBuilder builder = new UriBuilder(original);
		bool socket = original.Scheme == "ws" || original.Scheme == "wss";
		builder.Scheme = socket ? (target.Scheme == "https" ? "wss" : "ws") : target.Scheme;
		builder.Host = target.Host;
		builder.Port = target.Port;
		return builder.Uri;
	}
}
