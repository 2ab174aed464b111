// Stand-in for Unity's runtime services (not Unity): Time, Application, Screen, Input, Camera,
// Physics2D with BoxCollider2D, PlayerPrefs kept in a file, Debug on standard error, the
// inspector attributes, and plain stand-ins for Sprite, SpriteRenderer, Animator and AudioSource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static class Application
	{
		static string _persistentDataPath;

		public static int targetFrameRate { get; set; } = -1;
		public static string identifier { get; set; } = "com.example.game";

		/// <summary>Where the game's own files are read and written.</summary>
		public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");

		/// <summary>Where PlayerPrefs keeps its file.</summary>
		public static string persistentDataPath
		{
			get { return _persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), identifier); }
			set { _persistentDataPath = value; }
		}

		/// <summary>The last address the game opened, and whether it asked to quit: for the host to show.</summary>
		public static string openedURL { get; set; }
		public static bool quitRequested { get; set; }

		public static void OpenURL(string url) { openedURL = url; }
		public static void Quit() { quitRequested = true; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;

		/// <summary>Changes the size and tells the behaviours, as Unity's OnRectTransformDimensionsChange does.</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			Engine.Broadcast("OnRectTransformDimensionsChange");
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>The host sets what is pressed for the next frame.</summary>
	public static class Input
	{
		static bool _mouse;
		static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) { return button == 0 && _mouse; }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

		public static void SetMouse(bool pressed, Vector3 position)
		{
			_mouse = pressed;
			mousePosition = position;
		}

		public static void PressKey(KeyCode key) { _keysDown.Add(key); }
		internal static void EndFrame() { _keysDown.Clear(); }
	}

	/// <summary>An orthographic camera looking along z; orthographicSize is half the screen's height in world units.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get { return Engine.all.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy); }
		}

		float unitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override bool OverlapPoint(Vector2 point)
		{
			Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Math.Abs(p.x) <= size.x / 2f && Math.Abs(p.y) <= size.y / 2f;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		/// <summary>With a zero direction: the active collider under the point, the last made on top.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			hit.collider = Engine.all.OfType<Collider2D>().LastOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.OverlapPoint(origin));
			return hit;
		}
	}

	/// <summary>Kept in prefs.json under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
		}

		static Store _store;
		static string _loadedFrom;

		static string file { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static Store store
		{
			get
			{
				if (_store == null || _loadedFrom != file)
				{
					_loadedFrom = file;
					_store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
				}
				return _store;
			}
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return store.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { store.strings[key] = value; }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return store.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { store.ints[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(store));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Console.Error.WriteLine(format, args); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	/// <summary>Art: only a name here.</summary>
	public class Sprite : Object { }

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>No animation system here: Play does nothing.</summary>
	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
	}

	/// <summary>No sound device here: Play does nothing.</summary>
	public class AudioSource : Behaviour
	{
		public void Play() { }
	}
}
