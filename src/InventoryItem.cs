/*
 * Drives one swipeable inventory row whose scroll content rests at x -497 and snaps to 0 to reveal
 * the action buttons or to -994 to reveal the descriptions. Panels are loaded and unloaded as the
 * scroll position moves. Compare, equip and scrap presses go out as events that carry this item.
 * Code can set the compare toggle without that change coming back as a CompareToggled event.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItem : ItemDetailedView
{
	public void ResetToDefault(bool animation = false)
	{
		SnapToDefault(animation);
	}

	#region Toggle Compare

	public Toggle CompareToggle;
	private bool ignoreCompareEvent;

	public bool IsCompared
	{
		get { return CompareToggle.isOn; }
		set
		{
			// Unity's Toggle fires its change callback only when the value actually differs, so
			// the ignore flag is raised only then. Raising it for an unchanged value would swallow
			// the user's next real toggle.
			if (CompareToggle.isOn != value)
			{
				//quiet set without event
				ignoreCompareEvent = true;
			}
			CompareToggle.isOn = value;
		}
	}

	public event Action<InventoryItem, bool> CompareToggled;

	public void OnCompareToggleChanged(bool on)
	{
		if (ignoreCompareEvent)
		{
			//we ignore the event because this toggle was quiet set
			ignoreCompareEvent = false;
			return;
		}
		RaiseCompareToggle(on);
	}

	#region Raisers

	private void RaiseCompareToggle(bool on)
	{
		if (CompareToggled != null)
		{
			CompareToggled(this, on);
		}
	}

	#endregion

	#endregion

	#region Equip

	public GameObject Equipped;

	public bool IsEquipped
	{
		get { return Equipped.activeSelf; }
		set { Equipped.SetActive(value); }
	}

	public event Action<InventoryItem, bool> EquippedItem;

	public void OnEquipButtonPressed()
	{
		// Passes the current equipped state so listeners can tell an equip request from an unequip
		// request.
		RaiseEquipItem(IsEquipped);
	}

	#region Raisers

	private void RaiseEquipItem(bool alreadyEquipped)
	{
		if (EquippedItem != null)
		{
			EquippedItem(this, alreadyEquipped);
		}
	}

	#endregion

	#endregion

	#region Scrap

	public event Action<InventoryItem> ScrappedItem;

	public void OnScrapButtonPressed()
	{
		RaiseScrappedItem();
	}

	#region Raisers

	private void RaiseScrappedItem()
	{
		if (ScrappedItem != null)
		{
			ScrappedItem(this);
		}
	}

	#endregion

	#endregion

	#region Scrolling

	public override void OnScroll(Vector2 scroll)
	{
		// Values from 0.49 to 0.51 count as centred and hide both panels, so neither shows while
		// the value sits near 0.5.
		if (scroll.x > 0.51f)
		{
			LoadItemDescriptions();
			UnloadButtons();
		}
		else if (scroll.x < 0.49f)
		{
			UnloadItemDescriptions();
			LoadButtons();
		}
		else
		{
			UnloadItemDescriptions();
			UnloadButtons();
		}
	}

	#endregion

	public override void OnPointerUp(PointerEventData eventData)
	{
		// When the scroll rect routes to its parent, the base pointer-up handling is skipped for
		// this item.
		if (GetComponent<ExtendedScrollRect>().RouteToParent)
		{
			return;
		}

		base.OnPointerUp(eventData);
	}

	#region Snapping

	public event Action SnappedToButtons;

	/// <summary>
	/// From the descriptions at -994, this returns to rest at -497 rather than jumping straight to
	/// the buttons.
	/// </summary>
	protected override void SnapToLeft()
	{
		float current = ScrollContent.transform.ToRect().anchoredPosition.x;
		// The thresholds bracket -497 by 0.01, so from rest a swipe right opens the buttons and a
		// swipe left the descriptions.
		if (current > -497.01f)
		{
			SnapToButtons();
		}
		else
		{
			SnapToDefault(true);
		}
	}

	protected override void SnapToRight()
	{
		float current = ScrollContent.transform.ToRect().anchoredPosition.x;
		// From the buttons at x 0, this returns to -497. From exactly -497 it opens the
		// descriptions at -994.
		if (current > -496.99f)
		{
			SnapToDefault(true);
		}
		else
		{
			SnapToDescriptions();
		}
	}

	private void SnapToButtons()
	{
		float yPos = ScrollContent.transform.ToRect().anchoredPosition.y;
		ScrollContent.transform.ToRect().DOAnchorPos(new Vector2(0, yPos), 0.25f);
		if (SnappedToButtons != null)
		{
			SnappedToButtons();
		}
	}

	public event Action SnappedToDescription;

	private void SnapToDefault(bool animation = true)
	{
		UnloadItemDescriptions();
		UnloadButtons();

		var pos = ScrollContent.transform.ToRect().anchoredPosition;

		// Both panels are unloaded before this check, so an item already at rest still ends with
		// them hidden. The 0.01 tolerance skips a tween when x already equals -497 up to float
		// error.
		if (Mathf.Abs(pos.x + 497) < 0.01f) {
			return;
		}

		var trans = ScrollContent.transform.ToRect();
		if (animation)
		{
			trans.DOAnchorPos(new Vector2(-497, pos.y), 0.25f);
		}
		else
		{
			trans.anchoredPosition = new Vector2(-497, pos.y);
		}
	}

	private void SnapToDescriptions()
	{
		float yPos = ScrollContent.transform.ToRect().anchoredPosition.y;
		ScrollContent.transform.ToRect().DOAnchorPos(new Vector2(-994, yPos), 0.25f);
		if (SnappedToDescription != null)
		{
			SnappedToDescription();
		}
	}

	#endregion

	#region Stat Load/Unload

	public GameObject ButtonsBackground;
	public Image HighlightImage;

	private void LoadButtons()
	{
		ButtonsBackground.SetActive(true);
	}

	private void UnloadButtons()
	{
		ButtonsBackground.SetActive(false);
	}

	#endregion
}
