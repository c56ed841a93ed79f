/*
 * Turns Unity pointer and drag callbacks on an item frame into item-level events: click, drag
 * begin, drag, drag end, cancel, and a drag tried while not interactable. Two flags gate them.
 * isReset makes every callback until the next pointer-down do nothing, and beingDragged tells a
 * drag from a click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableItemFrame : MonoBehaviour,
	IPointerDownHandler, IPointerUpHandler,
	IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private bool isReset = false;
	private bool beingDragged = false;
	/// <summary>
	/// Setting it true ends the drag flag and deselects the frame; the widget sets it when round
	/// time runs out.
	/// </summary>
	public bool IsReset {
		get {
			return isReset;
		}
		set {
			isReset = value;
			if(isReset) {
				beingDragged = false;
				GetComponent<ItemFrame>().Selected = false;
			}
		}
	}
	
	// wether or not the player is allowed to interact with the item
	private bool isInteractable = true;
	public bool IsInteractable
	{
		get {
			return isInteractable;
		}
		set {
			this.isInteractable = value;
			if (!this.isInteractable) {
				GetComponent<ItemFrame>().Selected = false;
				// The cancel is raised only if a drag is running, and only once per drag; the reset
				// swallows the rest of that gesture, so its pointer-up is no click.
				if (this.beingDragged) {
					this.beingDragged = false;
					this.isReset = true;
					RaiseItemDragCancelled();
				}
			}
		}
	}

	private ItemFrame ItemFrame {
		get {
			return GetComponent<ItemFrame>();
		}
	}
	
	public event System.Action<SystemScripts.Items.IItemData> ItemClicked;

	public event System.Action<PointerEventData, ItemFrame> ItemDragBegin;
	public event System.Action<PointerEventData, ItemFrame> ItemBeingDragged;
	public event System.Action<PointerEventData, ItemFrame> ItemDragEnd;
	
	public event System.Action<ItemFrame> ItemDragCancelled;
	
	public event System.Action<GameObject> ItemDraggedWhileDisabled;

	public void OnPointerDown(PointerEventData eventData) {
		// Each new press clears the reset, so only the gesture that was reset is ignored.
		IsReset = false;
		GetComponent<ItemFrame>().Selected = true;
	}

	public void OnPointerUp(PointerEventData eventData) {
		if (IsReset) {return;}
		GetComponent<ItemFrame>().Selected = false;
		if (!beingDragged && ItemClicked != null) {
			ItemClicked(ItemFrame.ItemData);
		}
	}
	
	public void OnBeginDrag(PointerEventData eventData) {
		if (IsReset) {return;}

		// Flagged even for a refused drag, so OnPointerUp does not report that gesture as a click
		// while it is set.
		this.beingDragged = true;
		
		if (!IsInteractable) {
			if (ItemDraggedWhileDisabled != null) {
				ItemDraggedWhileDisabled(gameObject);
			}
			return;
		}
		
		if (ItemDragBegin != null) {
			ItemDragBegin(eventData, ItemFrame);
		}
	}
	
	public void OnDrag(PointerEventData eventData) {
		if (IsReset) {return;}
		if (!IsInteractable) {return;}
		
		if (ItemBeingDragged != null) {
			ItemBeingDragged(eventData, ItemFrame);
		}
	}
	
	public void OnEndDrag(PointerEventData eventData) {
		if (IsReset) {return;}
		// Cleared before the interactability check so a refused drag also ends here.
		beingDragged = false;
		if (!IsInteractable) {return;}
		
		if (ItemDragEnd != null) {
			ItemDragEnd(eventData, ItemFrame);
		}
	}
	
	private void RaiseItemDragCancelled() {
		if (ItemDragCancelled != null) {
			ItemDragCancelled(ItemFrame);
		}
	}
}
