/*
 * While enabled, shows a tap hand pointer and hides the sibling TipScript once the item detailed
 * view opens a description.
 */
using UnityEngine;

public class OpenItemDescription : MonoBehaviour
{
	public ItemDetailedView ItemDetailedView;
	public ContextualHandTip HandTip;

	void OnEnable()
	{
		HandTip.ShowTapTip();

		ItemDetailedView.DescriptionOpened += OnDescriptionOpened;
	}

	void OnDisable()
	{
		HandTip.HideTip();

		ItemDetailedView.DescriptionOpened -= OnDescriptionOpened;
	}

	private void OnDescriptionOpened()
	{
		GetComponent<TipScript>().Hide();
	}
}
