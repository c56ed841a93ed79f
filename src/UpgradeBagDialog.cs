/*
 * Upgrade dialog that shows the current and next bag side by side and reports the player's choice
 * through OnDialogExit. Setting CurrentBag or NextBag picks the sprite for its slot count and
 * fills its texts. Show and Hide tween the dialog in and out.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class UpgradeBagDialog : MonoBehaviour
{
	public event Action<bool> OnDialogExit;

	/// <summary>
	/// Smallest slot count; sprite lists are indexed by Slots minus this, so a 3-slot bag uses
	/// index 0.
	/// </summary>
	public const int DEFAULT_ITEM_SLOTS = 3;

	public List<RectTransform> CurrentBagSprites;
	public Text CurrentBagNameText;
	public Text CurrentBagSlotsText;
	private Bag currentBag;

	public List<RectTransform> NextBagSprites;
	public Text NextBagNameText;
	public Text NextBagSlotsText;
	public Text NextBagFunnyText;
	public Text NextBagPriceText;
	private Bag nextBag;

	public Bag CurrentBag {
		get { return currentBag; }
		set {
			currentBag = value;
			CurrentBagSprites.ForEach(b=>b.gameObject.SetActive(false));
			// Hides every sprite first so only the one for this slot count stays visible.
			CurrentBagSprites[CurrentBag.Slots - DEFAULT_ITEM_SLOTS].gameObject.SetActive(true);
			CurrentBagNameText.text = CurrentBag.Name;
			CurrentBagSlotsText.text = string.Format("{0}{1}", CurrentBag.Slots.ToString(), Localization.Translate(" items slots"));
		}
	}

	public Bag NextBag {
		get { return nextBag; }
		set {
			nextBag = value;
			NextBagSprites.ForEach(b=>b.gameObject.SetActive(false));
			NextBagSprites[NextBag.Slots - DEFAULT_ITEM_SLOTS].gameObject.SetActive(true);
			NextBagNameText.text = NextBag.Name;
			NextBagSlotsText.text = string.Format("{0}{1}", NextBag.Slots, Localization.Translate(" item slots\n+1 random item"));
			NextBagFunnyText.text = NextBag.FunnyText;
			NextBagPriceText.text = NextBag.Price.ToString();
		}
	}

	public Tween Show()
	{
		gameObject.SetActive(true);

		return transform.xDOShow(0.25f);
	}

	public Tween Hide()
	{
		var sequence = DOTween.Sequence();

		// Deactivates the object only after the hide tween ends, so the animation remains visible.
		sequence.Append(transform.xDOHide(0.25f)).AppendCallback(() => gameObject.SetActive(false));

		return sequence;
	}

	public void OkClicked()
	{
		// Passes true for OK; CancelClicked passes false, and nothing happens when no handler is
		// attached.
		if (OnDialogExit != null)
			OnDialogExit(true);
	}

	public void CancelClicked()
	{
		if (OnDialogExit != null)
			OnDialogExit(false);
	}
}
