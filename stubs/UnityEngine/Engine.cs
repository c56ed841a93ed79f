// Stand-in for the Unity engine (not the real engine): what the host drives (frame loop, scenes, input, taps) and the engine's internals.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>Unity's own part of running the game, driven by the host (the start program and tests).</summary>
	public static class Engine
	{
		/// <summary>Game time added by each frame.</summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>Set by the host: creates the objects of the named scene (called inside BuildScene).</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Set by the host: the template GameObject for a Resources path (null: a blank one named by the path).</summary>
		public static Func<string, GameObject> PrefabProvider;

		/// <summary>Folder of the shipped Resources files (TextAssets); default: the project's src/Resources, found upwards from the program.</summary>
		public static string ResourcesPath = FindResources();

		/// <summary>Application.persistentDataPath: env UNITY_PERSISTENT_DATA_PATH, else ./userdata.</summary>
		public static string PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "userdata");

		/// <summary>Application.platform.</summary>
		public static RuntimePlatform Platform = RuntimePlatform.Android;

		/// <summary>Application.systemLanguage.</summary>
		public static SystemLanguage Language = SystemLanguage.English;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>The last (up to 100) exceptions thrown by messages, coroutines and UI handlers; each is also logged.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
		internal static readonly List<string> levels = new List<string>();
		internal static string pendingLevel, loadedLevelName = "";
		internal static int frame, building, prefabBuilding;
		internal static double time, realTime;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>Live objects of the loaded scenes (DontDestroyOnLoad ones too), active or not.</summary>
		public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToArray();

		/// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame (coroutines, Destroy, LoadLevel); then time advances.</summary>
		public static void Tick()
		{
			Input.BeginFrame();
			RunStarts();
			Broadcast("FixedUpdate");
			Broadcast("Update");
			RunCoroutines(false);
			Broadcast("LateUpdate");
			RunCoroutines(true);
			foreach (var d in pendingDestroy.Where(d => d.due <= time + 1e-6).ToArray())
			{
				pendingDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingLevel != null)
			{
				var level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			frame++;
			time += FrameTime * Time.timeScale;
			realTime += FrameTime;
			Input.EndFrame();
		}

		/// <summary>Ticks until the game clock (unscaled) advanced by that many seconds.</summary>
		public static void Run(float seconds)
		{
			var end = realTime + seconds - 1e-6;
			while (realTime < end)
			{
				Tick();
			}
		}

		/// <summary>Ticks until the condition holds (true) or maxSeconds of game time passed (false).</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			var end = realTime + maxSeconds - 1e-6;
			while (!condition())
			{
				if (realTime >= end)
				{
					return false;
				}
				Tick();
			}
			return true;
		}

		/// <summary>Loads a scene now: destroys all but DontDestroyOnLoad objects, builds it with SceneBuilder, sends OnLevelWasLoaded.</summary>
		public static void LoadScene(string name)
		{
			DestroyNow(objects.Where(o => o.transform.parent == null && !o.dontDestroy).ToArray());
			pendingDestroy.RemoveAll(d => d.obj.destroyed);
			if (!levels.Contains(name))
			{
				levels.Add(name);
			}
			loadedLevelName = name;
			BuildScene(() => SceneBuilder?.Invoke(name));
			SendToAll("OnLevelWasLoaded", levels.IndexOf(name));
		}

		/// <summary>Runs a builder with Awake/OnEnable deferred until it returns (so it can fill inspector fields first).</summary>
		public static void BuildScene(Action build)
		{
			building++;
			try
			{
				build();
			}
			finally
			{
				if (--building == 0)
				{
					foreach (var go in objects.ToArray())
					{
						Refresh(go);
					}
				}
			}
		}

		/// <summary>Builds a template GameObject (a prefab, e.g. for an inspector field): not in the scene, gets no messages.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			prefabBuilding++;
			GameObject go;
			try
			{
				go = build();
			}
			finally
			{
				prefabBuilding--;
			}
			if (go != null)
			{
				MarkPrefab(go);
			}
			return go;
		}

		/// <summary>Destroys everything (DontDestroyOnLoad too); clears time, input, pending loads, caches (PlayerPrefs stay in their file).</summary>
		public static void Reset()
		{
			// An OnDestroy may create objects (a tween's runner): they go too.
			for (int i = 0; i < 10 && objects.Any(o => !o.destroyed); i++)
			{
				DestroyNow(objects.Where(o => !o.destroyed).ToArray());
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			levels.Clear();
			pendingLevel = null;
			loadedLevelName = "";
			frame = building = prefabBuilding = 0;
			time = realTime = 0;
			Time.timeScale = 1f;
			Application.targetFrameRate = -1;
			QuitRequested = false;
			Exceptions.Clear();
			Input.Clear();
			PlayerPrefs.ClearCache();
			Resources.ClearCache();
			EventSystem.current = null;
			Random.Reseed();
		}

		/// <summary>Sends OnApplicationPause(paused) to all (awoken) MonoBehaviours that have it.</summary>
		public static void PauseApplication(bool paused) => SendToAll("OnApplicationPause", paused);

		/// <summary>Makes Input.GetKeyDown(key) true during the next frame only.</summary>
		public static void PressKey(KeyCode key) => Input.queuedKeys.Add(key);

		/// <summary>Queues a left-button press at a screen position; each queued mouse event is seen by one frame, in order.</summary>
		public static void MouseDown(Vector2 position) => Input.mouseQueue.Enqueue((1, position));

		/// <summary>Queues a move of the mouse (the button stays as it is).</summary>
		public static void MouseMove(Vector2 position) => Input.mouseQueue.Enqueue((0, position));

		/// <summary>Queues a left-button release.</summary>
		public static void MouseUp(Vector2 position) => Input.mouseQueue.Enqueue((-1, position));

		/// <summary>Taps an active object: pointer down, up and click (a Button's onClick, a Toggle's switch); false if nothing handled it.</summary>
		public static bool Tap(GameObject go)
		{
			if (!CanPoint(go))
			{
				return false;
			}
			var pos = (Vector2)go.transform.position;
			var data = new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos, pointerPress = go };
			return Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data))
				| Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data))
				| Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
		}

		/// <summary>Drags an active object between screen positions: pointer down, potential/begin drag, a drag a step, pointer up, end drag.</summary>
		public static bool Drag(GameObject go, Vector2 from, Vector2 to, int steps)
		{
			if (!CanPoint(go))
			{
				return false;
			}
			var step = (to - from) / Math.Max(1, steps);
			var data = new PointerEventData(EventSystem.current) { position = from, pressPosition = from, pointerPress = go, pointerDrag = go };
			bool handled = Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data))
				| Execute<IInitializePotentialDragHandler>(go, h => h.OnInitializePotentialDrag(data));
			data.delta = step;
			data.position = from + step;
			data.dragging = true;
			handled |= Execute<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
			for (int i = 1; i <= Math.Max(1, steps); i++)
			{
				data.position = from + step * i;
				handled |= Execute<IDragHandler>(go, h => h.OnDrag(data));
			}
			handled |= Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
			handled |= Execute<IEndDragHandler>(go, h => h.OnEndDrag(data));
			data.dragging = false;
			return handled;
		}

		/// <summary>An active object of the loaded scenes by name, or by a "Parent/Child" path suffix.</summary>
		public static GameObject FindByPath(string nameOrPath)
		{
			var parts = nameOrPath.Split('/');
			return objects.FirstOrDefault(go =>
			{
				var t = go.transform;
				for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				{
					if (t == null || t.name != parts[i])
					{
						return false;
					}
				}
				return go.activeInHierarchy;
			});
		}

		static void RunStarts()
		{
			MonoBehaviour[] starting;
			while ((starting = behaviours.Where(b => b.enableSent && !b.started).ToArray()).Length > 0)
			{
				foreach (var b in starting.Where(b => b.enableSent && !b.started))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		/// <summary>Input reaches a scene only after its Starts ran, as in Unity.</summary>
		static bool CanPoint(GameObject go)
		{
			RunStarts();
			return go != null && !go.isPrefab && go.activeInHierarchy && (EventSystem.current == null || EventSystem.current.isActiveAndEnabled);
		}

		/// <summary>Sends an event to the handlers of the first object, from go up its parents, that has enabled ones.</summary>
		static bool Execute<T>(GameObject go, Action<T> call) where T : class
		{
			for (var t = go.transform; t != null; t = t.parent)
			{
				var handlers = t.gameObject.components.OfType<T>()
					.Where(h => h is Behaviour b && b.isActiveAndEnabled && !(h is Selectable s && !s.IsInteractable())).ToArray();
				foreach (var h in handlers)
				{
					Guard(() => call(h));
				}
				if (handlers.Length > 0)
				{
					return true;
				}
			}
			return false;
		}

		// ---- internals for the other stand-in classes ----

		internal static void Register(GameObject go)
		{
			if (prefabBuilding > 0)
			{
				go.isPrefab = true;
			}
			else
			{
				objects.Add(go);
			}
		}

		static void MarkPrefab(GameObject go)
		{
			go.isPrefab = true;
			objects.Remove(go);
			behaviours.RemoveAll(b => b.go == go);
			foreach (Transform child in go.transform)
			{
				MarkPrefab(child.gameObject);
			}
		}

		/// <summary>Logs an exception as Unity does and keeps it in Exceptions.</summary>
		internal static void Report(Exception e)
		{
			Debug.LogException(e);
			Exceptions.Add(e);
			if (Exceptions.Count > 100)
			{
				Exceptions.RemoveAt(0);
			}
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e is TargetInvocationException t ? t.InnerException : e);
			}
		}

		static void Broadcast(string message)
		{
			foreach (var b in behaviours.ToArray())
			{
				if (b.enableSent && b.started && !b.destroyed)
				{
					Send(b, message);
				}
			}
		}

		/// <summary>Sends a message to every live MonoBehaviour that has had its Awake.</summary>
		internal static void SendToAll(string message, object arg = null)
		{
			foreach (var b in behaviours.Where(b => b.awoken && !b.destroyed).ToArray())
			{
				Send(b, message, arg);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.Ready(endOfFrame))
				{
					co.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>An instance method of the type or its bases below MonoBehaviour (any access), by name and parameter count.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (!methods.TryGetValue((type, name, parameters), out var found))
			{
				for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				}
				methods[(type, name, parameters)] = found;
			}
			return found;
		}

		/// <summary>Calls a message if the behaviour has it (a returned IEnumerator runs as a coroutine); exceptions are reported.</summary>
		internal static void Send(MonoBehaviour b, string message, object arg = null)
		{
			var method = FindMethod(b.GetType(), message, arg == null ? 0 : 1);
			if (method != null)
			{
				Guard(() =>
				{
					if (method.Invoke(b, arg == null ? null : new[] { arg }) is IEnumerator routine)
					{
						b.StartCoroutine(routine);
					}
				});
			}
		}

		/// <summary>Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state (deferred while building).</summary>
		internal static void Refresh(MonoBehaviour b)
		{
			if (building > 0 || b.destroyed || b.go == null || b.go.isPrefab)
			{
				return;
			}
			if (b.go.activeInHierarchy && !b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			bool on = b.enabled && !b.destroyed && b.go.activeInHierarchy;
			if (on != b.enableSent)
			{
				b.enableSent = on;
				Send(b, on ? "OnEnable" : "OnDisable");
			}
			if (!b.go.activeInHierarchy || b.destroyed)
			{
				b.StopAllCoroutines();
			}
		}

		static void Refresh(GameObject go)
		{
			foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				Refresh(b);
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			Refresh(go);
			foreach (Transform child in go.transform)
			{
				RefreshTree(child.gameObject);
			}
		}

		/// <summary>Destroys now: OnDisable and OnDestroy (if awoken), children first; the object then equals null.</summary>
		internal static void DestroyNow(params Object[] doomedRoots)
		{
			// Every OnDisable/OnDestroy runs before any of the doomed objects is gone, so an OnDestroy can still
			// reach the other objects of a scene that is unloading.
			var doomed = new List<Object>();
			var seen = new HashSet<Object>(ReferenceEqualityComparer.Instance);
			foreach (var obj in doomedRoots)
			{
				Collect(obj, doomed, seen);
			}
			foreach (var b in doomed.OfType<MonoBehaviour>())
			{
				if (b.enableSent)
				{
					b.enableSent = false;
					Send(b, "OnDisable");
				}
				b.StopAllCoroutines();
				if (b.awoken)
				{
					Send(b, "OnDestroy");
				}
			}
			foreach (var obj in doomed)
			{
				if (obj is GameObject go)
				{
					go.transform.parentTransform?.children.Remove(go.transform);
					objects.Remove(go);
				}
				else if (obj is Component c)
				{
					c.go?.components.Remove(c);
					if (c is MonoBehaviour b)
					{
						behaviours.Remove(b);
					}
				}
				obj.destroyed = true;
			}
		}

		static void Collect(Object obj, List<Object> doomed, HashSet<Object> seen)
		{
			if ((object)obj == null || obj.destroyed || !seen.Add(obj))
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform)
				{
					Collect(child.gameObject, doomed, seen);
				}
				foreach (var c in go.components)
				{
					if (seen.Add(c))
					{
						doomed.Add(c);
					}
				}
			}
			else if (obj is Transform)
			{
				return;
			}
			doomed.Add(obj);
		}

		/// <summary>Instantiate: clones a GameObject hierarchy, each component by MemberwiseClone, with serialized
		/// references into the hierarchy (also in arrays and lists) remapped to the clones; UnityEvents are copied,
		/// their listeners on objects of the hierarchy retargeted to the clones.</summary>
		internal static Object Clone(Object original)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				return original.CloneRaw();
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var created = new List<GameObject>();
			var root = CloneTree(source, null, map, created);
			root.name = source.name + "(Clone)";
			foreach (var c in map.Values.OfType<Component>())
			{
				foreach (var field in ReferenceFields(c.GetType()))
				{
					field.SetValue(c, Remap(field.GetValue(c), map));
				}
			}
			foreach (var go in created)
			{
				Register(go);
				if (!go.isPrefab)
				{
					behaviours.AddRange(go.components.OfType<MonoBehaviour>());
				}
			}
			if (!root.isPrefab)
			{
				RefreshTree(root);
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<GameObject> created)
		{
			var go = new GameObject(source.name, true) { active = source.active };
			map[source] = go;
			created.Add(go);
			foreach (var c in source.components.Where(c => !c.destroyed))
			{
				var copy = (Component)c.CloneRaw();
				copy.go = go;
				if (copy is RectTransform t)
				{
					t.parentTransform = parent;
					t.children = new List<Transform>();
					parent?.children.Add(t);
					go.SetTransform(t);
				}
				if (copy is MonoBehaviour b)
				{
					b.awoken = b.enableSent = b.started = false;
				}
				copy.OnCloned();
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform)
			{
				CloneTree(child.gameObject, go.transform, map, created);
			}
			return go;
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			}
			if (value is Events.UnityEventBase e)
			{
				// As Unity does with persistent listeners: a call on an object of the copied hierarchy goes to its copy.
				return e.Copy(d => d.Target is Object target && map.TryGetValue(target, out var copy) ? Delegate.CreateDelegate(d.GetType(), copy, d.Method) : d);
			}
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length && !array.GetType().GetElementType().IsValueType; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list)
				{
					copy.Add(item is Object ? Remap(item, map) : item);
				}
				return copy;
			}
			return value;
		}

		/// <summary>Instance fields of reference type, bases included, that are not [NonSerialized].</summary>
		static FieldInfo[] ReferenceFields(Type type)
		{
			if (!fields.TryGetValue(type, out var found))
			{
				var list = new List<FieldInfo>();
				for (var t = type; t != typeof(Object); t = t.BaseType)
				{
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.FieldType.IsValueType
							&& f.FieldType != typeof(string) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
				}
				fields[type] = found = list.ToArray();
			}
			return found;
		}

		static string FindResources()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
				{
					return Path.Combine(dir.FullName, "src", "Resources");
				}
			}
			return null;
		}
	}
}
