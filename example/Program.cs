// The start: does the engine's part for the first scene ("InitSplash") and no more. It starts the stand-in
// server unless GAME_SERVER_URL names one, loads the scene, runs frames and prints each scene the game loads.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Microsoft.AspNetCore.Builder.WebApplication server = null;
		if (string.IsNullOrEmpty(GameServerAddress.Base)) {
			server = StandInServer.GameServer.Start(5080);
			Environment.SetEnvironmentVariable(GameServerAddress.Setting, "http://127.0.0.1:5080");
		}
		Scenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.InitSplash);
		string shown = "";
		bool arrived = EngineLoop.RunUntil(() => {
			if (Application.loadedLevelName != shown) {
				shown = Application.loadedLevelName;
				Console.WriteLine("scene: " + shown);
			}
			return shown != "" && shown != Scenes.InitSplash;
		}, 60f);
		server?.StopAsync().Wait();
		return arrived ? 0 : 1;
	}
}
