// Stand-in for UnityEngine (the engine): Application (paths, platform, scene loading, Quit and OpenURL recorded),
// SceneManager, AsyncOperation, Debug (to the console), PlayerPrefs (a file under persistentDataPath), Screen,
// QualitySettings, Random, GUI, ColorUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		static string dataPath;

		// Recorded, not acted on.
		public static int QuitCount { get; private set; }
		public static readonly List<string> OpenedURLs = new List<string>();

		// OSXEditor: the editor platform every platform switch in the code accepts.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.OSXEditor;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version { get; set; } = "1.0.0";
		/// <summary>
		/// A fixed identifier, where Unity reports the build's bundle identifier.
		/// </summary>
		public static string identifier { get { return "com.example.game"; } }
		public static bool isEditor { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get { return EngineLoop.SceneIndex(loadedLevelName); } }

		public static event Action<string, string, LogType> logMessageReceived;

		// GAME_DATA_PATH if set, else a fresh temporary folder for this process.
		public static string persistentDataPath {
			get {
				if (dataPath == null) {
					dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }

		public static void Quit() { QuitCount++; }
		public static void OpenURL(string url) { OpenedURLs.Add(url); }

		// Loads at the end of the current frame, as Unity does.
		public static void LoadLevel(string name) { EngineLoop.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineLoop.RequestLoad(name, true); }

		internal static void Log(string message, string stackTrace, LogType type) { logMessageReceived?.Invoke(message, stackTrace, type); }

		internal static void Reset()
		{
			QuitCount = 0;
			dataPath = null;
			OpenedURLs.Clear();
			platform = RuntimePlatform.OSXEditor;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			loadedLevelName = "";
			logMessageReceived = null;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		readonly Action load;

		internal AsyncOperation(Action load) { this.load = load; }

		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; private set; }
		public float progress { get; internal set; }
		public int priority { get; set; }

		internal void Finish()
		{
			load();
			progress = 1f;
			isDone = true;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }
		public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Error); }
		public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", LogType.Assert); }
		public static void Assert(bool condition, object message) { if (!condition) Write(message, LogType.Assert); }

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.WriteLine(text);
			else Console.Error.WriteLine(type + ": " + text);
			Exception e = message as Exception;
			Application.Log(e != null ? e.GetType().Name + ": " + e.Message : text, e?.StackTrace ?? "", type);
		}
	}

	// Values are written to PlayerPrefs.json under persistentDataPath on Save, read on first use.
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data {
			get {
				if (store == null) {
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); Data.Ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); Data.Floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Data.Strings[key] = value; }
		public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			Data.Strings.Remove(key);
		}

		public static void DeleteAll() { store = new Store(); }
		/// <summary>
		/// Only Save writes the file; Unity also writes on quit, but Quit here only counts the
		/// call.
		/// </summary>
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }

		// Drops what was not saved; the next use reads the file again.
		internal static void Reset() { store = null; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, settable values; Unity's width and height report the real display and
		/// cannot be set.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 320f;
	}

	public static class QualitySettings
	{
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		/// <summary>
		/// Always level 3, which is "Good" in names; Unity returns the level in use.
		/// </summary>
		public static int GetQualityLevel() { return 3; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float value { get { return (float)random.NextDouble(); } }
		/// <summary>
		/// When max is not above min this gives min; Unity returns min only when the two are equal
		/// and still draws a value when max is below min.
		/// </summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static void InitState(int seed) { random = new System.Random(seed); }
	}

	public static class GUI
	{
		public static void Box(Rect position, string text) { }
	}

	public static class ColorUtility
	{
		// "#RGB", "#RRGGBB" or "#RRGGBBAA".
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = default(Color);
			// Unlike Unity, the leading # is optional here, while color names such as red and the
			// four-digit #RGBA form are rejected.
			string hex = htmlString == null ? "" : htmlString.TrimStart('#');
			if (hex.Length == 3) hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
			if (hex.Length == 6) hex += "FF";
			if (hex.Length != 8 || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
			color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
			return true;
		}
	}
}
