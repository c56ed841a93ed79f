// Stand-in for the Unity engine (not the real engine): UnityEngine.UI. Nothing is drawn; values are kept for the game and tests.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform => (RectTransform)transform;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		Sprite overriding;

		public Sprite sprite { get; set; }

		public Sprite overrideSprite
		{
			get => overriding != null ? overriding : sprite;
			set => overriding = value;
		}

		public float fillAmount { get; set; } = 1f;
		public bool preserveAspect { get; set; }

		/// <summary>Blank sprites have no size, so the rect keeps its size.</summary>
		public void SetNativeSize()
		{
		}
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;

		/// <summary>Estimate: the longest line at half the font size a character.</summary>
		public float preferredWidth => (text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f;

		/// <summary>Estimate: lines wrapped to the rect's width, 1.2 font sizes each.</summary>
		public float preferredHeight
		{
			get
			{
				var width = Math.Max(1f, rectTransform.rect.width);
				var lines = (text ?? "").Split('\n').Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length * fontSize * 0.5f / width)));
				return lines * fontSize * 1.2f;
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }

		/// <summary>Interactable and not inside a non-interactable CanvasGroup.</summary>
		public virtual bool IsInteractable()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && !group.interactable)
				{
					return false;
				}
			}
			return interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		/// <summary>
		/// The stub ignores eventData, so a click with any pointer button invokes onClick; Unity's
		/// Button reacts only to the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				onClick.Invoke();
			}
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool on = true;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		/// <summary>Setting a different value invokes onValueChanged.</summary>
		public bool isOn
		{
			get => on;
			set
			{
				if (on != value)
				{
					on = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}

	/// <summary>Dragging moves the content by the pointer's delta along the allowed axes.</summary>
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }
		/// <summary>
		/// Setting normalizedPosition here only stores the value; in Unity it also moves the
		/// content to that scroll position.
		/// </summary>
		public Vector2 normalizedPosition { get; set; }

		public float horizontalNormalizedPosition
		{
			get => normalizedPosition.x;
			set => normalizedPosition = new Vector2(value, normalizedPosition.y);
		}

		public float verticalNormalizedPosition
		{
			get => normalizedPosition.y;
			set => normalizedPosition = new Vector2(normalizedPosition.x, value);
		}

		public void StopMovement() => velocity = Vector2.zero;
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = Vector2.zero;

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content != null)
			{
				var d = eventData.delta;
				// The stub adds the raw pointer delta with no movement-type bounds or inertia,
				// both of which Unity's ScrollRect applies.
				content.anchoredPosition += new Vector2(horizontal ? d.x : 0f, vertical ? d.y : 0f);
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}
}
