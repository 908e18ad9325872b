// Stand-in for the Unity engine (UnityEngine): time, input, logging, saved prefs, the application and the device.
// Plain: the host sets the input of each frame; time is simulated; prefs are kept in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Imitates UnityEngine's clock, logging, saved prefs, application, device and input classes
	/// with in-process state. Engine advances Time on each frame, and the host sets Input, which is
	/// cleared when the frame ends. PlayerPrefs keeps one JSON file under persistentDataPath, which
	/// is written back after any frame that changed a value.
	/// </summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static float unscaledDeltaTime { get; internal set; } = Engine.FrameTime;
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>Where log lines go; the host may point it elsewhere. Errors always go to standard error.</summary>
		public static TextWriter Output = Console.Error;
		public static bool Verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";

		/// <summary>
		/// Log and LogWarning print only when GAME_LOG is 1, unlike Unity, which always records
		/// them.
		/// </summary>
		public static void Log(object message) { if (Verbose) Output.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { if (Verbose) Output.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
		public static void DrawRay(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> _values;
		private static string _path;
		private static bool _dirty;

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				// Prefs live in prefs.json in this folder, unlike Unity, which uses a store that
				// depends on the platform.
				string path = Path.Combine(Application.persistentDataPath, "prefs.json");
				if (_values == null || path != _path)
				{
					_path = path;
					_values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
						: new Dictionary<string, JsonElement>();
				}
				return _values;
			}
		}

		private static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); _dirty = true; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : def;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float def)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : def;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def;
		}
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save() { _dirty = true; Flush(); }

		internal static void Flush()
		{
			if (!_dirty || _values == null) return;
			_dirty = false;
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			File.WriteAllText(_path, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>
		/// A fixed value, unlike Unity, which returns the version set for the build.
		/// </summary>
		public static string version { get { return "1.0"; } }
		/// <summary>The stand-in has no network: the game sees a local network unless the setting GAME_OFFLINE=1 or the host says otherwise.</summary>
		public static NetworkReachability internetReachability { get; set; } = Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static readonly List<string> OpenedUrls = new List<string>();

		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		/// <summary>
		/// Saves prefs and only raises a flag for the host, where Unity ends the player.
		/// </summary>
		public static void Quit() { PlayerPrefs.Flush(); Engine.QuitRequested = true; }
		/// <summary>
		/// Records the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The host's commands set what Input reports for the frame.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		private static bool _mouseDown, _mouseHeld;

		/// <summary>
		/// Only button 0 is tracked here; Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int b) { return b == 0 && _mouseDown; }
		public static bool GetMouseButton(int b) { return b == 0 && _mouseHeld; }
		public static bool GetKeyDown(KeyCode k) { return _keysDown.Contains(k); }

		/// <summary>Host: the touch goes down this frame and stays held.</summary>
		public static void PressMouse() { _mouseDown = true; _mouseHeld = true; }
		/// <summary>Host: the touch is lifted this frame.</summary>
		public static void ReleaseMouse() { _mouseHeld = false; }
		/// <summary>Host: a key goes down this frame.</summary>
		public static void PressKey(KeyCode k) { _keysDown.Add(k); }

		internal static void EndFrame() { _mouseDown = false; _keysDown.Clear(); }
	}


	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}


	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	public static class Handheld
	{
		public static int VibrateCount;
		public static void Vibrate() { VibrateCount++; Debug.Log("Handheld.Vibrate"); }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	// A keyboard shows for the frame after it opens; then the player accepts the text as it stands.
	public class TouchScreenKeyboard
	{
		private static int _lastOpened = -2;
		private readonly int _opened;
		public string text;
		public bool active { get { return Time.frameCount <= _opened + 1; } }
		/// <summary>
		/// Starts done with the text unchanged, unlike Unity, where done turns true only after the
		/// player finishes editing.
		/// </summary>
		public bool done = true;
		public bool wasCanceled;
		public static bool visible { get { return Time.frameCount <= _lastOpened + 1; } }
		public TouchScreenKeyboard(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder) { this.text = text; _opened = _lastOpened = Time.frameCount; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string placeholder = "")
		{
			return new TouchScreenKeyboard(text, type, autocorrection, multiline, secure, alert, placeholder);
		}
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		/// <summary>Scene code: makes an asset loadable by its path.</summary>
		public static void Add(string path, Object asset) { _assets[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(GameObject)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		// Missing art: a blank placeholder of the asked type.
		public static Object Load(string path, Type type)
		{
			Object o;
			if (_assets.TryGetValue(path, out o) && type.IsInstanceOfType(o)) return o;
			string name = path.Split('/').Last();
			// A path that was never added gives a new blank object of the asked type, where
			// Unity's Load returns null.
			o = type == typeof(GameObject) || type == typeof(Object) ? Engine.NewTemplate(name) : (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>No network: a download finishes at once with nothing in it.</summary>
	public class WWW
	{
		public string url;
		public WWW(string url) { this.url = url; }
		/// <summary>
		/// Every request fails at once with this error and empty text, unlike Unity, which fetches
		/// the address.
		/// </summary>
		public string error { get { return "no network in the stand-in"; } }
		public string text { get { return ""; } }
		public Texture2D texture { get { return new Texture2D(1, 1); } }
		public void LoadImageIntoTexture(Texture2D tex) { }
	}
}
