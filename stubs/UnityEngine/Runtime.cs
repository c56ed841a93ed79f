// Stand-in for the Unity engine (not the real engine): Time, Application, Input, Screen, Debug, PlayerPrefs, Resources, scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional, Unknown }

	public enum KeyCode { None, Backspace, Return, Escape, Space }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	/// <summary>Game clock: advanced by Engine.FrameTime a frame, not by the wall clock.</summary>
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float time => (float)Engine.time;
		public static float deltaTime => Engine.FrameTime * timeScale;
		public static float unscaledDeltaTime => Engine.FrameTime;
		public static float realtimeSinceStartup => (float)Engine.realTime;
		public static int frameCount => Engine.frame;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always false in this stub, even when platform reports an editor, unlike Unity, which
		/// gives true while running inside the editor.
		/// </summary>
		public static bool isEditor => false;
		public static RuntimePlatform platform => Engine.Platform;
		public static SystemLanguage systemLanguage => Engine.Language;
		public static string loadedLevelName => Engine.loadedLevelName;
		public static int loadedLevel => Engine.levels.IndexOf(Engine.loadedLevelName);

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Engine.PersistentDataPath);
				return Engine.PersistentDataPath;
			}
		}

		/// <summary>Loads the scene at the end of the current frame.</summary>
		public static void LoadLevel(string name) => Engine.pendingLevel = name;

		/// <summary>
		/// Only logs the URL in this stub, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);

		public static void Quit()
		{
			Engine.QuitRequested = true;
			Engine.SendToAll("OnApplicationQuit");
		}
	}

	/// <summary>Input injected by the host through Engine.PressKey and Engine.MouseDown/Move/Up.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
		internal static readonly Queue<(int kind, Vector2 position)> mouseQueue = new Queue<(int, Vector2)>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseDown, mouseUp, mouseHeld;

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// Same answer as GetKeyDown in this stub: a key counts only in the frame it was injected.
		/// Unity's GetKey stays true for every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// Only button 0 ever reports here, unlike Unity, where buttons 1 and 2 report too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

		internal static void BeginFrame()
		{
			keysDown.UnionWith(queuedKeys);
			queuedKeys.Clear();
			if (mouseQueue.Count > 0)
			{
				var (kind, position) = mouseQueue.Dequeue();
				mousePosition = position;
				mouseDown = kind > 0;
				mouseUp = kind < 0 && mouseHeld;
				mouseHeld = kind > 0 || (kind == 0 && mouseHeld);
			}
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			mouseDown = mouseUp = false;
		}

		internal static void Clear()
		{
			EndFrame();
			queuedKeys.Clear();
			mouseQueue.Clear();
			mouseHeld = false;
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size and dpi are fixed in this stub, while Unity reports the real display.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
		public static float dpi => 320f;
	}

	/// <summary>Logs to standard output, one "[Kind] message" line each.</summary>
	public static class Debug
	{
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message) => Console.WriteLine("[Log] " + message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
		public static void LogError(object message) => Console.WriteLine("[Error] " + message);
		public static void LogException(Exception exception) => Console.WriteLine("[Exception] " + exception);
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1, false).ToString();
	}

	public static class Handheld
	{
		/// <summary>"Plays" at once: logs and returns.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie " + path);
			return true;
		}

		/// <summary>
		/// Only logs in this stub, whereas Unity vibrates the device.
		/// </summary>
		public static void Vibrate() => Debug.Log("Handheld.Vibrate");
	}

	/// <summary>The legacy networking API, only as far as reading the device's address.</summary>
	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}

	public struct NetworkPlayer
	{
		/// <summary>
		/// Always the loopback address in this stub, unlike Unity, which reports the device's own
		/// address.
		/// </summary>
		public string ipAddress => "127.0.0.1";
	}

	/// <summary>Saved to "playerprefs.txt" under Application.persistentDataPath on every change and on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static readonly object gate = new object();

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		/// <summary>Lines of "type TAB key TAB value"; backslash, tab and line breaks escaped.</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					foreach (var parts in File.Exists(FilePath) ? File.ReadAllLines(FilePath, Encoding.UTF8).Select(l => l.Split('\t')) : new string[0][])
					{
						if (parts.Length == 3)
						{
							var text = Unescape(parts[2]);
							values[Unescape(parts[1])] = parts[0] == "i" ? int.Parse(text) : parts[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
						}
					}
				}
				return values;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				var c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		static T Get<T>(string key, T fallback)
		{
			lock (gate)
			{
				return Values.TryGetValue(key, out var v) && v is T t ? t : fallback;
			}
		}

		static void Change(Action<Dictionary<string, object>> change)
		{
			lock (gate)
			{
				change(Values);
				Save();
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Change(v => v[key] = value);
		public static void SetFloat(string key, float value) => Change(v => v[key] = value);
		public static void SetString(string key, string value) => Change(v => v[key] = value ?? "");
		public static void DeleteKey(string key) => Change(v => v.Remove(key));
		public static void DeleteAll() => Change(v => v.Clear());

		public static bool HasKey(string key)
		{
			lock (gate)
			{
				return Values.ContainsKey(key);
			}
		}

		public static void Save()
		{
			lock (gate)
			{
				var lines = Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
					+ Escape(kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString()));
				File.WriteAllLines(FilePath + ".tmp", lines, Encoding.UTF8);
				File.Move(FilePath + ".tmp", FilePath, true);
			}
		}

		internal static void ClearCache()
		{
			lock (gate)
			{
				values = null;
			}
		}
	}

	/// <summary>Blank named placeholders; TextAssets from shipped files; GameObjects from Engine.PrefabProvider.</summary>
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) => Load(path, typeof(GameObject));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		/// <summary>LoadAll gives the one placeholder of the path.</summary>
		public static T[] LoadAll<T>(string path) where T : Object => Load<T>(path) is T one && one ? new[] { one } : new T[0];

		public static Object Load(string path, Type type)
		{
			if (typeof(Component).IsAssignableFrom(type))
			{
				return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
			}
			type = type == typeof(Object) ? typeof(GameObject) : type;
			if (cache.TryGetValue((path, type), out var found) && found)
			{
				return found;
			}
			var name = path.Split('/').Last();
			Object loaded;
			if (type == typeof(GameObject))
			{
				loaded = Engine.Prefab(() => Engine.PrefabProvider?.Invoke(path) ?? new GameObject(name));
			}
			else if (type == typeof(TextAsset))
			{
				var file = Engine.ResourcesPath == null ? null
					: new[] { ".txt", ".csv", ".bytes", "" }.Select(e => Path.Combine(Engine.ResourcesPath, path + e)).FirstOrDefault(File.Exists);
				loaded = file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name, bytes = File.ReadAllBytes(file) };
			}
			else
			{
				loaded = (Object)Activator.CreateInstance(type, true);
				loaded.name = name;
			}
			return cache[(path, type)] = loaded;
		}

		internal static void ClearCache() => cache.Clear();
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name => Engine.loadedLevelName;
		public int buildIndex => Application.loadedLevel;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene();
		public static void LoadScene(string sceneName) => Application.LoadLevel(sceneName);
	}
}
