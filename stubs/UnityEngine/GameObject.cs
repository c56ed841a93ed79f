// Stand-in for the Unity engine (not the real engine): GameObject, its components and lookup by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>A template (see Engine.Prefab): not in the scene, its components get no messages.</summary>
		internal bool isPrefab;
		internal bool dontDestroy;
		RectTransform rectTransform;

		public GameObject() : this("New Game Object")
		{
		}

		/// <summary>Every object gets a RectTransform (a Transform).</summary>
		public GameObject(string name) : this(name, false)
		{
			rectTransform = new RectTransform { go = this };
			components.Add(rectTransform);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var type in components)
			{
				AddComponent(type);
			}
		}

		/// <summary>Bare object for cloning: no transform, not registered.</summary>
		internal GameObject(string name, bool bare)
		{
			this.name = name;
		}

		public Transform transform => rectTransform;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal void SetTransform(RectTransform t) => rectTransform = t;

		/// <summary>Sends OnDisable or (Awake and) OnEnable to the components of the hierarchy.</summary>
		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Engine.RefreshTree(this);
			}
		}

		/// <summary>The first component of that class, a subclass or an interface.</summary>
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return new T[0];
			}
			return components.Where(c => !c.destroyed).OfType<T>()
				.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null && t.gameObject.activeInHierarchy; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>Adds [RequireComponent] ones first; Awake/OnEnable at once on an active object (unless a scene is being built).</summary>
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return transform;
			}
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.type) == null)
				{
					AddComponent(required.type);
				}
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b && !isPrefab)
			{
				Engine.behaviours.Add(b);
				Engine.Refresh(b);
			}
			return c;
		}

		/// <summary>An active object of the loaded scenes by name, or by a "Root/Child" path.</summary>
		public static GameObject Find(string name)
		{
			if (!name.Contains('/'))
			{
				return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
			}
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			return Engine.objects.Where(o => o.transform.parent == null && o.name == parts[0]).ToArray()
				.Select(root => root.transform.Find(parts[1])).FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
		}
	}
}
