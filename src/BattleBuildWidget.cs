using System.Linq;
using DG.Tweening;
using SystemScripts.Items;
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleBuildWidget : MonoBehaviour {

	// an array of frames, 1 frame for each item used
	public BattleBuildItemFrame[] Slots;
	
	// used to decide whether or not a dragged item was dropped where acceptable
	public BattleField BattleField;
	// Status effect widget shown on the top-right corner
	public StatusEffectsWidget OwnStatusEffectWidget;
	
	// a frame to clone from when dragging from this widget to battle field 
	public ItemFrame ItemFramePrefab;
	// the surface on which a clone will be created when dragging from here
	public Transform DraggableSurface;
	
	private ItemFrame itemBeingDraggedClone;

	public float MOVE_ANIM_TIME = 0.25f;
	private Tween itemDragTween;

	// event raised when a slot is begun to be dragged
	public event System.Action ItemFrameDragBegin;
	// event raised when a slot is finished being dragged
	public event System.Action<bool> ItemFrameDragEnd;

	void Start() {
		if (OwnStatusEffectWidget != null) {
			OwnStatusEffectWidget.StatusEffectAdded += AddStatusEffect;
			OwnStatusEffectWidget.StatusEffectRemoved += RemoveStatusEffect;
		} else {
			Debug.LogError("OwnStatusEffectWidget not set in BattleBuildWidget!");
		}

		if (BattleField == null) {
			Debug.LogError("BattleField not set in BattleBuildWidget!");
		}
		AddDragEventHandlers();
	}
	
	void OnDestroy() {
		RemoveDragEventHandlers();
		if (OwnStatusEffectWidget != null) {
			OwnStatusEffectWidget.StatusEffectAdded -= AddStatusEffect;
			OwnStatusEffectWidget.StatusEffectRemoved -= RemoveStatusEffect;
		}
	}

	/**
	 * sets the frames with the items used by the player
	 */
	public void InitSlots(IItemData[] build) {
		// Slots are filled in order from index 0. A build longer than Slots throws
		// IndexOutOfRangeException.
		for (int i = 0; i < build.Length; i++) {
			Slots[i].gameObject.SetActive(true);
			Slots[i].GetComponent<ItemFrame>().ItemData = build[i];
		}
	}
	
	public void ItemPlayed(IItemData itemData) {
		// Unlike the other loops, this one skips inactive slots instead of stopping. Every active
		// slot either resets or counts its consecutive uses.
		for (int i = 0; i < Slots.Length; i++) {
			var slot = Slots[i];
			if (slot.gameObject.activeSelf) {
				slot.ItemPlayed(itemData);
			}
		}
	}
	
	public void UpdateItemsStats(int ownEnergy, int oppEnergy) {
		for (int i = 0; i < Slots.Length; i++) {
			if (Slots[i].gameObject.activeSelf) {
				Slots[i].UpdateStats(ownEnergy, oppEnergy);
			}
		}
	}
	
	// ticks the cooldown for each current item 
	public void Tick() {
		for (int i = 0; i < Slots.Length; i++) {
			var slot = Slots[i];
			if (slot.gameObject.activeSelf && slot.Cooldown > 0) {
				slot.Cooldown--;
			}
		}
	}

	// returns whether or not the particular item has gotten disabled
	public bool IsDisabled(IItemData itemData) {
		// InitSlots fills slots from index 0, so active slots come first and the scan stops at the
		// first inactive one. An item not found before that point throws.
		for (int i = 0; i < Slots.Length; i++) {
			var slot = Slots[i];
			if (!slot.gameObject.activeSelf) {
				break;
			}
			if (slot.ItemData == itemData) {
				return slot.Disabled;
			}
		}
		throw new System.Exception("Item checked for disabled that was not found");
	}

	// used in rematches
	// disables items played in last turn of match. They cannot be played in first turn of rematch
	public void DisableItems(int[] indexes) {
		for (int i = 0; i < Slots.Length; i++) {
			var slot = Slots[i];
			if (!slot.gameObject.activeSelf) {
				break;
			}

			// The indexes are slot positions.
			if (indexes.Contains(i)) {
				slot.Disabled = true;
			}
		}
	}

	public void EnableAllItems() {
		for (int i = 0; i < Slots.Length; i++) {
			var slot = Slots[i];
			if (!slot.gameObject.activeSelf) {
				break;
			}
			
			slot.Disabled = false;
		}
	}

	// returns teh item cost - initial cost can be affected by status effects such as toll
	public int GetCostOfItem(IItemData itemData) {
		for (int i = 0; i < Slots.Length; i++) {
			var slot = Slots[i];
			if (!slot.gameObject.activeSelf) {
				break;
			}
			if (slot.ItemData == itemData) {
				return slot.ItemCost;
			}
		}
		throw new UnityException("Cannot return cost of item because it was not found in build.");
	}

	private void AddStatusEffect(StatusEffect statusEffectData) {
		for (int i = 0; i < Slots.Length; i++) {
			if (!Slots[i].gameObject.activeSelf) {
				break;
			}

			// i is passed as the item index that Disable effects are matched against.
			Slots[i].AddStatusEffect(statusEffectData, i);
		}
	}

	private void RemoveStatusEffect(string name) {
		for (int i = 0; i < Slots.Length; i++) {
			if (!Slots[i].gameObject.activeSelf) {
				break;
			}

			Slots[i].RemoveStatusEffect(name);
		}
	}

	public ItemFrame ItemBeingDragged { get; private set; }
	
	private void AddDragEventHandlers() {
		// Handlers are attached to every slot, active or not, so slots that InitSlots activates
		// later already report drags.
		for (int i = 0; i < Slots.Length; i++) {
			DraggableItemFrame draggable = Slots[i].GetComponent<DraggableItemFrame>();
			draggable.ItemDragBegin += OnItemDragBegin;
			draggable.ItemBeingDragged += OnItemBeingDragged;
			draggable.ItemDragEnd += OnItemDragEnd;
			draggable.ItemClicked += OnItemClicked;
			draggable.ItemDragCancelled += OnItemDragCancelled;
			draggable.ItemDraggedWhileDisabled += OnItemDraggedWhileDisabled;
		}
	}
	
	private void RemoveDragEventHandlers() {
		for (int i = 0; i < Slots.Length; i++) {
			DraggableItemFrame draggable = Slots[i].GetComponent<DraggableItemFrame>();
			draggable.ItemDragBegin -= OnItemDragBegin;
			draggable.ItemBeingDragged -= OnItemBeingDragged;
			draggable.ItemDragEnd -= OnItemDragEnd;
			draggable.ItemClicked -= OnItemClicked;
			draggable.ItemDragCancelled -= OnItemDragCancelled;
			draggable.ItemDraggedWhileDisabled -= OnItemDraggedWhileDisabled;
		}
	}
	
	// clones an item frame that is begun to be dragged
	private ItemFrame CreateClone(ItemFrame itemFrame) {
		ItemFrame clone = Instantiate(ItemFramePrefab);
		clone.GetComponent<ItemFrame>().ItemData = itemFrame.ItemData;
		clone.transform.SetParent(DraggableSurface);
		clone.transform.localScale = Vector3.one;
		return clone;
	}
	
	// called when the item in-battle slot starts to be dragged
	private void OnItemDragBegin(PointerEventData data, ItemFrame itemFrame) {
		
		ItemFrame clone = CreateClone(itemFrame);
		
		// Completing the old tween runs OnCompleteMove, which destroys whatever clone the field
		// holds. The new clone is stored only after that, or it would be destroyed too.
		if (itemDragTween != null) {
			itemDragTween.Complete();
			itemDragTween = null;
		}

		ItemBeingDragged = itemFrame;
		itemBeingDraggedClone = clone;
		
		if (ItemFrameDragBegin != null) {
			ItemFrameDragBegin();
		}
	}
	
	// called each frame during dragging
	private void OnItemBeingDragged(PointerEventData data, ItemFrame itemFrame) {
		// Recreates the clone when none exists, for example after a completed move has destroyed
		// it.
		if (itemBeingDraggedClone == null) {
			if (itemDragTween != null) {
				itemDragTween.Complete();
				itemDragTween = null;
			}
			itemBeingDraggedClone = CreateClone(itemFrame);
		}

		Vector2 pos = data.position;
		pos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
		itemBeingDraggedClone.transform.position = pos;
		
		BattleField.ItemBeingDragged(itemBeingDraggedClone);
	}
	
	// called when the item frame clone is finished being dragged
	private void OnItemDragEnd(PointerEventData data, ItemFrame itemFrame) {
		bool usedItem = BattleField.ItemDragEnd(itemBeingDraggedClone);
		
		Vector3 endPosition;
		if (usedItem) {	// wether the player has actually used the item, i.e. dragged it to the battle field
			endPosition = BattleField.OwnItem.transform.position;
		} else {
			endPosition = itemFrame.transform.position;
		}
		
		// The clone moves either to the played-item spot or back to its slot, and OnCompleteMove
		// destroys it when the move ends.
		itemDragTween = itemBeingDraggedClone.transform
			.DOMove(endPosition, MOVE_ANIM_TIME)
			.OnComplete(OnCompleteMove);
		
		// Cleared before ItemFrameDragEnd is raised, so listeners see no drag in progress.
		ItemBeingDragged = null;
		
		if (ItemFrameDragEnd != null) {
			ItemFrameDragEnd(usedItem);
		}
	}
	
	// ushers the event up the chain
	private void OnItemClicked(IItemData itemData) {
		// no plans to support clicking and setting item in build yet, just up the events
		GetComponent<ItemClickable>().RaiseItemClicked(itemData);
	}
	
	// similar to OnItemDragEnd, but for when the drag is cancelled,
	// thus moving the clone back to its slot
	private void OnItemDragCancelled(ItemFrame itemFrame) {
		if (itemBeingDraggedClone != null) {
			itemDragTween = itemBeingDraggedClone.transform
				.DOMove(itemFrame.transform.position, MOVE_ANIM_TIME)
				.OnComplete(OnCompleteMove);
		}

		ItemBeingDragged = null;
	}
	
	public void OnRoundTimeOver(bool playItem) {
		if (ItemBeingDragged != null) {
			// Set first so the later pointer-up and end-drag events of this gesture are ignored.
			ItemBeingDragged.GetComponent<DraggableItemFrame>().IsReset = true;
			if (playItem) {
				// Passing null data is fine because OnItemDragEnd never reads it.
				OnItemDragEnd(null, ItemBeingDragged);
			} else {
				OnItemDragCancelled(ItemBeingDragged);
			}
		}
	}
	
	private float lastTimeNotEnoughEnergySoundPlayed = 0;
	private void OnItemDraggedWhileDisabled(GameObject obj) {
		BattleBuildItemFrame slot = obj.GetComponent<BattleBuildItemFrame>();
		slot.FocusAnimationOnDisabledState();

		// realtimeSinceStartup ignores timeScale. The sound plays at most once every 2 seconds.
		if (slot.NotEnoughEnergy && Sounds != null && Time.realtimeSinceStartup - lastTimeNotEnoughEnergySoundPlayed > 2) {
			Sounds.PlaySound(Sounds.NotEnoughEnergy);
			lastTimeNotEnoughEnergySoundPlayed = Time.realtimeSinceStartup;
		}
	}

	public BattleSceneExtraSounds Sounds;
	
	private void OnCompleteMove() {
		if (itemBeingDraggedClone) {
			Destroy(itemBeingDraggedClone.gameObject);
			itemBeingDraggedClone = null;
		}
	}
}
