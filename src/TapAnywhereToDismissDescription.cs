/*
 * Shows a tap hand pointer from Start and hides the sibling TipScript, which raises its Hid, when
 * the item description closes; disabling removes the pointer and the handler.
 */
using UnityEngine;

public class TapAnywhereToDismissDescription : MonoBehaviour
{
	public ItemDetailedViewShower ItemDetailedViewShower;
	public ContextualHandTip HandTip;

	void Start()
	{
		HandTip.ShowTapTip();

		ItemDetailedViewShower.ItemDescriptionClosed += OnItemDescriptionClosed;
	}

	void OnDisable()
	{
		HandTip.HideTip();

		ItemDetailedViewShower.ItemDescriptionClosed -= OnItemDescriptionClosed;
	}

	private void OnItemDescriptionClosed()
	{
		GetComponent<TipScript>().Hide();
	}
}
