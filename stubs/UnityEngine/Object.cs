// Stand-in for the Unity engine (not the real engine): Object, Component and Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Compares equal to null once destroyed, as in Unity.</summary>
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get => objectName;
			set => objectName = value;
		}

		public int GetInstanceID() => id;

		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		/// <summary>Clones a GameObject hierarchy (or a component's, returning the clone's component).</summary>
		public static Object Instantiate(Object original) => Engine.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var clone = Engine.Clone(original);
			var t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		/// <summary>Destroys at the end of the frame (or once t more seconds of game time passed).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj))
			{
				Engine.pendingDestroy.Add((obj, Engine.time + t));
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.dontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

		/// <summary>Objects and components (of active objects) of the loaded scenes.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Engine.objects.Where(o => o.activeInHierarchy).ToArray())
			{
				found.AddRange(new Object[] { go }.Concat(go.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}

		internal Object CloneRaw()
		{
			var copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			copy.destroyed = false;
			return copy;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;

		public override string name
		{
			get => go != null ? go.name : base.name;
			set
			{
				if (go != null)
				{
					go.name = value;
				}
				base.name = value;
			}
		}

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

		/// <summary>Called on a fresh clone made by Instantiate, to copy per-instance state.</summary>
		internal virtual void OnCloned()
		{
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>Turning a MonoBehaviour off sends OnDisable, on again OnEnable (on an active object).</summary>
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					if (this is MonoBehaviour b)
					{
						Engine.Refresh(b);
					}
				}
			}
		}

		public bool isActiveAndEnabled => isEnabled && go != null && !go.isPrefab && go.activeInHierarchy;
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
