// Each test: a fresh stand-in server on a free loopback port, a fresh data folder, the engine reset and the
// game's static state back to its start values, as on a new launch of the app.
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using StandInServer;
using UnityEngine;

public abstract class GameTest : IDisposable
{
	protected readonly WebApplication Server;
	protected readonly World World;

	protected GameTest()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Server = GameServer.Start(port);
		World = GameServer.Current;
		Environment.SetEnvironmentVariable(GameServerAddress.Setting, "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		Restart();
	}

	// The app is closed and opened again: the engine and the game's static state start anew, stored data
	// stays. The snapshot of the static values is taken first, so what its initialisers make (a BuildConfig,
	// through ServerDef.HOST) is gone before any scene is built.
	protected static void Restart()
	{
		ResetGameStatics();
		EngineLoop.Reset();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Server.StopAsync().Wait();
	}

	// The game's own classes (global namespace and Valderix) get back the static values they had at launch;
	// collections and plain objects among them are fresh copies.
	static readonly List<(FieldInfo Field, object Value)> initial = Snapshot();

	static List<(FieldInfo, object)> Snapshot()
	{
		var list = new List<(FieldInfo, object)>();
		foreach (Type type in typeof(ScenesController).Assembly.GetTypes()) {
			if (type.ContainsGenericParameters || (type.Namespace != null && !type.Namespace.StartsWith("Valderix"))) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsLiteral && !f.IsInitOnly) list.Add((f, f.GetValue(null)));
			}
		}
		return list;
	}

	static void ResetGameStatics()
	{
		foreach (var (field, value) in initial) {
			Type t = value?.GetType();
			bool fresh = t != null && !(value is UnityEngine.Object) && !(value is string) && !t.IsValueType && !(value is Delegate);
			if (fresh && value is Array array) field.SetValue(null, array.Clone());
			else if (fresh && value is System.Collections.IEnumerable) field.SetValue(null, Activator.CreateInstance(t, value));
			else if (fresh && t.GetConstructor(Type.EmptyTypes) != null) field.SetValue(null, Activator.CreateInstance(t));
			else field.SetValue(null, value);
		}
	}

	protected static Modal Modal(string name) { return Array.Find(ModalFactory.Instance.modals, m => m.name == name); }

	protected int Asked(string path) { lock (World.Requests) return World.Requests.Count(p => p == path); }

	protected static string Term(string key) { return I2.Loc.ScriptLocalization.Get(key); }

	protected static bool RunUntil(Func<bool> cond, float seconds = 20f) { return EngineLoop.RunUntil(cond, seconds); }

	// Loads the first scene as the app does at launch and runs until the game has moved on from it.
	protected static string Launch(int countryIndex = 0, int environmentIndex = 0)
	{
		Scenes.Register(countryIndex, environmentIndex);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.InitSplash);
		RunUntil(() => Application.loadedLevelName != "" && Application.loadedLevelName != Scenes.InitSplash);
		return Application.loadedLevelName;
	}
}
