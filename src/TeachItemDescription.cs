/*
 * Shows a tap hand pointer and hides the sibling TipScript when an item is clicked; disabling
 * removes both the handler and the pointer.
 */
using UnityEngine;

public class TeachItemDescription : MonoBehaviour
{
	public ItemClickable BuildWidget;
	public ContextualHandTip HandTip;

	void Start()
	{
		BuildWidget.ItemClicked += OnItemClicked;

		HandTip.ShowTapTip();
	}

	void OnDisable()
	{
		BuildWidget.ItemClicked -= OnItemClicked;
		HandTip.HideTip();
	}

	private void OnItemClicked( SystemScripts.Items.IItemData item )
	{
		GetComponent<TipScript>().Hide();
	}
}
