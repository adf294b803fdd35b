// Stand-in for UnityEngine (the engine): Resources (assets the host registers, blank art placeholders, text
// files from the build's Resources folder) and the asset and media types the code touches: TextAsset, Sprite,
// Texture(2D), Font, Material, Renderer, AudioClip, AudioSource, Animator, AudioMixer. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, List<Object>> registered = new Dictionary<string, List<Object>>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Type[] art = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Font) };

		// Makes asset loadable at path (no extension). A GameObject becomes a prefab: out of the scene, never woken.
		public static void Register(string path, Object asset)
		{
			path = Normalize(path);
			if (!registered.TryGetValue(path, out List<Object> list)) registered[path] = list = new List<Object>();
			list.Add(asset);
			if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
			if (asset is GameObject go) {
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) {
					t.gameObject.isAsset = true;
					EngineLoop.objects.Remove(t.gameObject);
					EngineLoop.behaviours.RemoveAll(m => m.gameObject == t.gameObject);
				}
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			path = Normalize(path);
			if (registered.TryGetValue(path, out List<Object> list)) {
				Object asset = list.FirstOrDefault(type.IsInstanceOfType);
				if (asset != null) return asset;
			}
			string key = type.FullName + ":" + path;
			if (loaded.TryGetValue(key, out Object cached)) return cached;
			Object made = null;
			if (type.IsAssignableFrom(typeof(TextAsset))) made = ReadText(path);
			// A missing Sprite, Texture, Texture2D, AudioClip or Font path still yields a fresh
			// blank object, cached per type and path; Unity returns null.
			if (made == null && art.Contains(type)) {
				made = type == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f))
					: (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type);
				made.name = Path.GetFileName(path);
			}
			if (made != null) loaded[key] = made;
			return made;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

		public static Object[] LoadAll(string path, Type type)
		{
			path = Normalize(path);
			return registered.Where(p => path == "" || p.Key == path || p.Key.StartsWith(path + "/"))
				.SelectMany(p => p.Value).Where(type.IsInstanceOfType).ToArray();
		}

		static TextAsset ReadText(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		static string Normalize(string path) { return path.Replace('\\', '/').Trim('/'); }

		internal static void Clear()
		{
			registered.Clear();
			loaded.Clear();
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this("") { }
		public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] data) { this.data = data; }

		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() : this(1, 1) { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Takes the size from a PNG header; the pixels are not decoded.
		public bool LoadImage(byte[] data)
		{
			// JPG data, which Unity also decodes, gives false here.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot };
		}
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; color = source.color; }

		public Texture mainTexture { get; set; }
		public Color color { get; set; }
	}

	public class Renderer : Component
	{
		Material materialValue;

		public bool enabled { get; set; } = true;
		/// <summary>
		/// material and sharedMaterial are one object here; Unity's material getter hands back a
		/// per-renderer copy of the shared material.
		/// </summary>
		public Material material { get { return materialValue ?? (materialValue = new Material()); } set { materialValue = value; } }
		public Material sharedMaterial { get { return material; } set { materialValue = value; } }
		/// <summary>
		/// A zero-size box at the transform position; Unity computes the bounds from the rendered
		/// mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		float startedAt = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public bool isPlaying { get { return clip != null && (loop ? startedAt > float.NegativeInfinity : Time.realtimeSinceStartup < startedAt + clip.length); } }

		public void Play() { startedAt = Time.realtimeSinceStartup; }
		public void Stop() { startedAt = float.NegativeInfinity; }
		/// <summary>
		/// Pause is the same as Stop here; Unity keeps the playback position for UnPause.
		/// </summary>
		public void Pause() { Stop(); }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public float speed { get; set; } = 1f;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		/// <summary>
		/// Any name is accepted and SetFloat always returns true; Unity returns false for a
		/// parameter that is not exposed, and GetFloat here fails until a value is set.
		/// </summary>
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
		public bool ClearFloat(string name) { return values.Remove(name); }
	}
}
