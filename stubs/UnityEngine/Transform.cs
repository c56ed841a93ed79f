// Stand-in for the Unity engine (not the real engine): Transform and RectTransform.
// World positions simply add up the parents' local positions (parents' scale and rotation are not applied to them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform()
		{
		}

		public bool hasChanged { get; set; } = true;
		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value);
		}
		public Transform root => parent == null ? this : parent.root;
		public int childCount => children.Count;
		/// <summary>
		/// Only undoes the world position in this stub, unlike Unity, whose worldToLocalMatrix also
		/// undoes the rotation and scale.
		/// </summary>
		public Matrix4x4 worldToLocalMatrix => Matrix4x4.Translate(-position);

		public Vector3 localPosition
		{
			get => localPos;
			set
			{
				localPos = value;
				hasChanged = true;
			}
		}

		public Vector3 position
		{
			get => parent == null ? localPos : parent.position + localPos;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Quaternion localRotation
		{
			get => localRot;
			set
			{
				localRot = value;
				hasChanged = true;
			}
		}

		public Quaternion rotation
		{
			get => parent == null ? localRot : parent.rotation * localRot;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 localEulerAngles
		{
			get => localRot.eulerAngles;
			set => localRotation = Quaternion.Euler(value);
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value);
		}

		public Vector3 localScale
		{
			get => localScl;
			set
			{
				localScl = value;
				hasChanged = true;
			}
		}

		public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		/// <summary>Moves under a new parent (last child); the object's messages follow its new active state.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform)
			{
				return;
			}
			var worldPos = position;
			var worldRot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
			}
			hasChanged = true;
			Engine.RefreshTree(gameObject);
		}

		public Transform GetChild(int index) => children[index];

		/// <summary>Child by name, or by a "child/grandchild" path; inactive ones too.</summary>
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t?.children.FirstOrDefault(c => c.name == part);
			}
			return t;
		}

		public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public void SetSiblingIndex(int index)
		{
			var list = parentTransform?.children;
			if (list != null)
			{
				list.Remove(this);
				list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
			}
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	/// <summary>Every GameObject of the stand-in has one. anchoredPosition is the local x/y.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
			set
			{
				var delta = value - offsetMin;
				sizeDelta -= delta;
				anchoredPosition += Vector2.Scale(delta, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
			set
			{
				var delta = value - offsetMax;
				sizeDelta += delta;
				anchoredPosition += Vector2.Scale(delta, pivot);
			}
		}

		/// <summary>Size from the parent's rect (the screen for a root), the anchors and sizeDelta; origin at the pivot.</summary>
		public Rect rect
		{
			get
			{
				var parentSize = parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
				var size = Vector2.Scale(parentSize, anchorMax - anchorMin) + sizeDelta;
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
