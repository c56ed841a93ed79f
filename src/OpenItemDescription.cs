using UnityEngine;

public class OpenItemDescription : MonoBehaviour
{
	public ItemDetailedView ItemDetailedView;
	public ContextualHandTip HandTip;

	void OnEnable()
	{
		HandTip.ShowTapTip();

		// Tapping through to the description hides this tip.
		ItemDetailedView.DescriptionOpenned += OnDescriptionOpenned;
	}

	void OnDisable()
	{
		HandTip.HideTip();

		ItemDetailedView.DescriptionOpenned -= OnDescriptionOpenned;
	}

	private void OnDescriptionOpenned()
	{
		GetComponent<TipScript>().Hide();
	}
}
