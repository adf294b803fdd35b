// Stand-in for UnityEngine (the engine): the frame loop the host drives instead of the player (EngineLoop),
// message sending by name (most-derived type first, private ones too), object lifecycle, scene loading, and Time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static int building;

		// One frame: posted actions, pending Starts, Update, Invokes and coroutines, LateUpdate, end-of-frame
		// coroutines, then the destroys and scene loads asked for during the frame.
		public static void Step()
		{
			Time.NextFrame();
			for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action action); n--) {
				try { action(); } catch (Exception e) { Debug.LogException(e); }
			}
			RunStarts();
			foreach (MonoBehaviour m in behaviours.ToArray()) {
				if (m.started && m.enableSent && !m.destroyed) Send(m, "Update");
			}
			RunCoroutines(false);
			foreach (MonoBehaviour m in behaviours.ToArray()) {
				if (m.started && m.enableSent && !m.destroyed) Send(m, "LateUpdate");
			}
			RunCoroutines(true);
			foreach (var pending in pendingDestroys.ToArray()) {
				if (pending.Value <= Time.time) {
					pendingDestroys.Remove(pending);
					DestroyNow(pending.Key);
				}
			}
			foreach (AsyncOperation op in pendingLoads.ToArray()) {
				if (op.allowSceneActivation) {
					pendingLoads.Remove(op);
					op.Finish();
				} else {
					op.progress = 0.9f;
				}
			}
			Input.EndFrame();
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(m => m.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		// Steps frames until cond holds (true) or the seconds of real time pass (false).
		public static bool RunUntil(Func<bool> cond, float seconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!cond()) {
				if (watch.Elapsed.TotalSeconds >= seconds) return false;
				Step();
				Thread.Sleep(5);
			}
			return true;
		}

		// Thread-safe: the action runs on the loop's thread at the next Step.
		public static void Post(Action action) { posted.Enqueue(action); }

		public static void RegisterScene(string name, Action build)
		{
			if (!sceneNames.Contains(name)) sceneNames.Add(name);
			sceneBuilders[name] = build;
		}

		// Runs build with Awake/OnEnable held back until it returns, as a scene's objects all exist with
		// their fields set before the first Awake. Prefabs made here and given to Resources.Register never wake.
		public static void Build(Action build)
		{
			building++;
			try {
				build();
			} finally {
				if (--building == 0) {
					MonoBehaviour[] list = deferred.ToArray();
					deferred.Clear();
					foreach (MonoBehaviour m in list) Activate(m);
				}
			}
		}

		// Sends a message (e.g. "OnApplicationPause", true) to every awake behaviour on an active object.
		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour m in behaviours.ToArray()) {
				if (m.awoken && !m.destroyed && m.gameObject.activeInHierarchy) Send(m, message, args);
			}
		}

		// For tests: everything is destroyed (without messages) and every registration and setting cleared.
		public static void Reset()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingStarts.Clear();
			pendingDestroys.Clear();
			pendingLoads.Clear();
			deferred.Clear();
			building = 0;
			while (posted.TryDequeue(out _)) { }
			sceneNames.Clear();
			sceneBuilders.Clear();
			Resources.Clear();
			Time.Reset();
			PlayerPrefs.Reset();
			Input.Reset();
			Application.Reset();
		}

		internal static int SceneIndex(string name) { return sceneNames.IndexOf(name); }

		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			var op = new AsyncOperation(() => LoadScene(name, additive));
			pendingLoads.Add(op);
			return op;
		}

		static void LoadScene(string name, bool additive)
		{
			if (!additive) {
				foreach (GameObject go in objects.ToArray()) {
					if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
				}
				Application.loadedLevelName = name;
			}
			// A name with no builder still clears the current scene when the load is not additive,
			// loads nothing, and passes index 0 to OnLevelWasLoaded; Unity instead reports an
			// error and loads nothing for a scene missing from the build.
			if (sceneBuilders.TryGetValue(name, out Action build)) Build(build);
			else Debug.LogWarning("Scene '" + name + "' has no registered builder; it loads empty.");
			Broadcast("OnLevelWasLoaded", Math.Max(0, SceneIndex(name)));
		}

		static void RunStarts()
		{
			while (pendingStarts.Count > 0) {
				MonoBehaviour[] list = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour m in list) {
					m.startQueued = false;
					if (m.destroyed || m.started || !m.enableSent) continue;
					m.started = true;
					if (Call(m, "Start") is IEnumerator routine) m.StartCoroutine(routine);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.Ready(endOfFrame)) c.Advance(endOfFrame);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner) { coroutines.ForEach(c => { if (c.owner == (object)owner) c.done = true; }); }

		// A behaviour whose object is (or becomes) active: Awake once, then OnEnable if enabled.
		internal static void Activate(MonoBehaviour m)
		{
			if (m.destroyed || m.gameObject.isAsset || !m.gameObject.activeInHierarchy) return;
			if (building > 0) {
				if (!deferred.Contains(m)) deferred.Add(m);
				return;
			}
			if (!m.awoken) {
				m.awoken = true;
				Send(m, "Awake");
			}
			if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Enable(m);
		}

		internal static void Enable(MonoBehaviour m)
		{
			if (m.enableSent) return;
			m.enableSent = true;
			Send(m, "OnEnable");
			if (!m.started && !m.startQueued) {
				m.startQueued = true;
				pendingStarts.Add(m);
			}
		}

		internal static void Disable(MonoBehaviour m)
		{
			if (!m.enableSent) return;
			m.enableSent = false;
			Send(m, "OnDisable");
		}

		internal static void ActivateTree(GameObject go)
		{
			if (!go.activeSelf) return;
			foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) Activate(m);
			foreach (Transform child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (active) {
				ActivateTree(go);
				return;
			}
			foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>(true)) {
				Disable(m);
				StopCoroutines(m);
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			if (Object.Alive(obj)) pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go) {
				Component[] all = go.GetComponentsInChildren<Component>(true);
				foreach (Component c in all) {
					if (c is MonoBehaviour m) Disable(m);
				}
				go.transform.AttachTo(null);
				foreach (Component c in all) {
					DestroyComponent(c);
					c.gameObject.destroyed = true;
				}
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted.");
			} else if (obj is Component c) {
				if (c is MonoBehaviour m) Disable(m);
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
			c.destroyed = true;
		}

		// Calls the named method if the type (or a base below MonoBehaviour) declares one; false if none.
		internal static bool Send(MonoBehaviour m, string name, params object[] args)
		{
			MethodInfo method = Find(m.GetType(), name, args.Length);
			if (method == null) return false;
			Call(m, method, args);
			return true;
		}

		static object Call(MonoBehaviour m, string name)
		{
			MethodInfo method = Find(m.GetType(), name, 0);
			return method == null ? null : Call(m, method, new object[0]);
		}

		static object Call(MonoBehaviour m, MethodInfo method, object[] args)
		{
			try {
				return method.Invoke(m, method.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo[] candidates = t.GetMethods(flags).Where(mi => mi.Name == name).ToArray();
				found = candidates.FirstOrDefault(mi => mi.GetParameters().Length == argCount)
					?? candidates.FirstOrDefault(mi => mi.GetParameters().Length == 0);
			}
			return methods[key] = found;
		}
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrame;

		/// <summary>
		/// Any value is taken here, negatives included; Unity rejects a negative time scale.
		/// </summary>
		public static float timeScale { get; set; } = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get { return (float)lastFrame; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get; private set; }

		internal static void NextFrame()
		{
			double now = clock.Elapsed.TotalSeconds;
			unscaledDeltaTime = frameCount == 0 ? 0f : (float)(now - lastFrame);
			lastFrame = now;
			// deltaTime has no upper bound here, so a long pause between Steps gives one large
			// step; Unity clamps it to Time.maximumDeltaTime.
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			time = deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
		}
	}
}
