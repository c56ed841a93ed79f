// The start's scene builder: does Unity's part of loading a scene (makes its objects and fills their
// inspector fields) and of loading Resources prefabs. Tests build scenes through it too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
	/// <summary>The start's settings, from its command line.</summary>
	public class Settings
	{
		public string Host = "";
		public int Port;
		public string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
		public RuntimePlatform Platform = RuntimePlatform.Android;
		public SystemLanguage Language = SystemLanguage.English;
		/// <summary>How many times faster than the wall clock the game clock may run (the driver's pacing).</summary>
		public float Speed = 1f;

		public const string Usage = "usage: example --server HOST:PORT [--data DIR] [--platform iphone|android] [--language chinese|english] [--speed N]";

		/// <summary>Throws ArgumentException (with the reason) on a bad or missing argument.</summary>
		public static Settings Parse(string[] args)
		{
			var s = new Settings();
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException("missing value after " + args[i]);
				i++;
				switch (args[i - 1])
				{
					case "--server":
						var parts = value.Split(':');
						if (parts.Length != 2 || parts[0].Length == 0 || !int.TryParse(parts[1], out s.Port))
						{
							throw new ArgumentException("--server wants HOST:PORT, not " + value);
						}
						s.Host = parts[0];
						break;
					case "--data":
						s.DataPath = Path.GetFullPath(value);
						break;
					case "--platform":
						s.Platform = value == "iphone" ? RuntimePlatform.IPhonePlayer : value == "android" ? RuntimePlatform.Android
							: throw new ArgumentException("--platform is iphone or android");
						break;
					case "--language":
						s.Language = value == "chinese" ? SystemLanguage.Chinese : value == "english" ? SystemLanguage.English
							: throw new ArgumentException("--language is chinese or english");
						break;
					case "--speed":
						if (!float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s.Speed) || s.Speed <= 0f)
						{
							throw new ArgumentException("--speed wants a positive number");
						}
						break;
					default:
						throw new ArgumentException("unknown argument " + args[i - 1]);
				}
			}
			if (s.Host.Length == 0)
			{
				throw new ArgumentException("--server HOST:PORT is required");
			}
			return s;
		}
	}

	/// <summary>
	/// Builds each scene as Unity would load it: its objects, their components, and the inspector fields
	/// filled with scene objects (explicitly, then by Wire for what is left). One file a scene; the battle
	/// scenes come as further partial files implementing the partial methods below.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>The first scene loaded: system objects and CheckForTutorial.</summary>
		public const string BootScene = "Boot";

		public static Settings Settings { get; private set; } = new Settings();

		/// <summary>Components that Wire may hand to any field of their type (the scene's one EventSystem, screen, manager...).</summary>
		static List<Component> shared = new List<Component>();
		static Transform canvas;

		/// <summary>Applies the settings to the engine and hooks the builder in, without loading a scene.</summary>
		public static void Setup(Settings settings)
		{
			Settings = settings;
			Engine.PersistentDataPath = settings.DataPath;
			Engine.Platform = settings.Platform;
			Engine.Language = settings.Language;
			Engine.SceneBuilder = Build;
			Engine.PrefabProvider = Prefab;
		}

		/// <summary>Setup, then loads the boot scene (its Start runs on the first frame).</summary>
		public static void Start(Settings settings)
		{
			Setup(settings);
			Engine.LoadScene(BootScene);
		}

		/// <summary>Creates the named scene's objects (called by the engine inside its scene build).</summary>
		public static void Build(string sceneName)
		{
			var earlier = new HashSet<GameObject>(Engine.AllObjects);
			shared = new List<Component>();
			Common();
			switch (sceneName)
			{
				case BootScene:
					Go("CheckForTutorial").AddComponent<CheckForTutorial>();
					break;
				case "MainScene":
					BuildMainScene();
					break;
				case "CharacterScene":
					BuildCharacterScene();
					break;
				case "NewInventoryScene":
					BuildInventoryScene();
					break;
				case "BattleScene":
					BuildBattleScene();
					break;
				case "MovieScene":
					BuildMovieScene();
					break;
				case "ProvingGroundsScene":
					BuildProvingGroundsScene();
					break;
				case "ArenaScene":
					BuildArenaScene();
					break;
				default:
					Debug.LogWarning("[example] no such scene: " + sceneName + " (only the common objects)");
					break;
			}
			Wire(Engine.AllObjects.Where(o => o.transform.parent == null && !earlier.Contains(o)).ToArray());
		}

		// Implemented by each scene's own file (Scenes.Battle.cs...); without one, the scene has the common objects only.
		static partial void BuildBattleScene();
		static partial void BuildMovieScene();
		static partial void BuildProvingGroundsScene();
		static partial void BuildArenaScene();
		/// <summary>Further Resources prefabs (battle balloons, frames...): set build for a path it knows.</summary>
		static partial void PrefabBuilder(string path, ref Func<GameObject> build);

		/// <summary>A template GameObject for a Resources path or a prefab field; null for a path it doesn't know.</summary>
		public static GameObject Prefab(string path)
		{
			Func<GameObject> build = null;
			switch (path)
			{
				case "PopupWithButtons":
					build = () => PopupPrefab(path, true);
					break;
				case "PopupWithProgress":
					build = () => PopupPrefab(path, false);
					break;
				case "TipWrapper":
					build = TipWrapperPrefab;
					break;
				case "Loading":
					build = LoadingPrefab;
					break;
				case "ConnectionIndicator":
					build = ConnectionIndicatorPrefab;
					break;
				case "ScrapDigit":
					build = ScrapDigitPrefab;
					break;
				case "InventoryItem":
					build = InventoryItemPrefab;
					break;
			}
			PrefabBuilder(path, ref build);
			if (build == null)
			{
				return null;
			}
			var outer = shared;
			shared = new List<Component>();
			try
			{
				return Engine.Prefab(() =>
				{
					var root = build();
					Wire(root);
					return root;
				});
			}
			finally
			{
				shared = outer;
			}
		}

		/// <summary>In every scene: "SystemScripts", "Canvas", the EventSystem and a camera.</summary>
		static void Common()
		{
			var system = Go("SystemScripts");
			var services = system.AddComponent<ServicesWrapper>();
			services.ServerIP = Settings.Host;
			services.ServerPort = Settings.Port;
			system.AddComponent<Setup>();
			system.AddComponent<SetFrameRate>();
			system.AddComponent<SceneLoaderBehavior>().LoadingPrefab = Prefab("Loading");
			system.AddComponent<ConnectionIndicator>().ConnectionIndicatorPrefab = Prefab("ConnectionIndicator");

			canvas = Go("Canvas").transform;
			Share(canvas.gameObject.AddComponent<Canvas>());
			canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
			Share(canvas.gameObject.AddComponent<ScalerFactorCalc>());
			Share(Go("EventSystem").AddComponent<EventSystem>());
			Go("Main Camera").AddComponent<Camera>();
		}

		// ---- helpers ----

		static GameObject Go(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			go.SetActive(active);
			return go;
		}

		/// <summary>A new child with a component.</summary>
		static T Add<T>(Transform parent, string name, bool active = true) where T : Component
		{
			return Go(name, parent, active).AddComponent<T>();
		}

		/// <summary>Lets Wire give this component to fields of its type.</summary>
		static T Share<T>(T component) where T : Component
		{
			shared.Add(component);
			return component;
		}

		static Text Label(Transform parent, string name, string text = "")
		{
			var label = Add<Text>(parent, name);
			label.text = text;
			return label;
		}

		/// <summary>A button wired as in the inspector (onClick may be null, to be wired by the caller).</summary>
		static Button Btn(Transform parent, string name, UnityAction onClick, bool active = true)
		{
			var button = Add<Button>(parent, name, active);
			if (onClick != null)
			{
				button.onClick.AddListener(onClick);
			}
			return button;
		}

		/// <summary>Children named name+1..name+count with a component each.</summary>
		static T[] Many<T>(Transform parent, string name, int count) where T : Component
		{
			return Enumerable.Range(1, count).Select(i => Add<T>(parent, name + i)).ToArray();
		}

		static bool IsProjectType(Type type) => type.Assembly == typeof(ServicesWrapper).Assembly;

		/// <summary>
		/// Fills each empty inspector field (public or [SerializeField], not [NonSerialized]) of the project's
		/// components under the roots, as Unity's serializer and a designer would: strings "", arrays and
		/// lists empty; a field of a shared component's type gets that component; a field of a project type
		/// that a parent has gets the nearest one; an Animator, AudioSource or CanvasGroup the owner's own if it
		/// has one; any other component or GameObject a new child named after the field (whose own fields are
		/// filled in turn); a Sprite, AudioClip or Font a blank placeholder named after the field.
		/// </summary>
		static void Wire(params GameObject[] roots)
		{
			var queue = new Queue<MonoBehaviour>(roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)));
			while (queue.Count > 0)
			{
				var c = queue.Dequeue();
				if (!IsProjectType(c.GetType()))
				{
					continue;
				}
				foreach (var f in SerializedFields(c.GetType()))
				{
					var value = f.GetValue(c);
					if (value != null && !(value is Object o && !o))
					{
						continue;
					}
					var child = Fill(c, f);
					if (child != null)
					{
						foreach (var b in child.GetComponentsInChildren<MonoBehaviour>(true))
						{
							queue.Enqueue(b);
						}
					}
				}
			}
		}

		/// <summary>Fills one empty field; returns the child it made for it, if any.</summary>
		static GameObject Fill(Component owner, FieldInfo field)
		{
			var type = field.FieldType;
			object value = null;
			GameObject child = null;
			if (type == typeof(string))
			{
				value = "";
			}
			else if (type.IsArray)
			{
				value = Array.CreateInstance(type.GetElementType(), 0);
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				value = Activator.CreateInstance(type);
			}
			else if (type == typeof(GameObject))
			{
				value = child = Go(field.Name, owner.transform);
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				var candidates = shared.Where(s => s && type.IsInstanceOfType(s) && s != owner).ToArray();
				var own = type == typeof(Animator) || type == typeof(AudioSource) || type == typeof(CanvasGroup) ? owner.GetComponent(type) : null;
				var concrete = typeof(Graphic).IsAssignableFrom(type) && type.IsAbstract ? typeof(Image) : type;
				Component above = null;
				for (var t = owner.transform.parent; IsProjectType(type) && t != null && above == null; t = t.parent)
				{
					above = t.GetComponent(type);
				}
				if (candidates.Length == 1)
				{
					value = candidates[0];
				}
				else if (above != null || own != null)
				{
					value = above ?? own;
				}
				else if (!concrete.IsAbstract)
				{
					child = Go(field.Name, owner.transform);
					value = typeof(Transform).IsAssignableFrom(concrete) ? child.transform : child.AddComponent(concrete);
				}
			}
			else if (typeof(Object).IsAssignableFrom(type) && type != typeof(TextAsset) && !type.IsAbstract && type != typeof(Object))
			{
				value = Resources.Load(field.Name, type);
			}
			if (value != null)
			{
				field.SetValue(owner, value);
			}
			return child;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						yield return f;
					}
				}
			}
		}
	}
}
