/*
 * Clicking an item deactivates every object in Objects and fades the sibling TipScript out;
 * closing the item description reactivates them and fades it back in. Fading changes only alpha
 * and raises no Hid, so the tip stays current.
 */
using UnityEngine;

public class RemoveInteractionBlockerWhenItemClicked : MonoBehaviour
{
	public ItemClickable ItemClickable;
	public ItemDetailedViewShower ItemsDetailedViewShower;
	public GameObject[] Objects;

	void Start()
	{
		ItemClickable.ItemClicked += OnItemDescriptionShown;
		ItemsDetailedViewShower.ItemDescriptionClosed += OnItemDescriptionClosed;
	}

	void OnDestroy()
	{
		ItemClickable.ItemClicked -= OnItemDescriptionShown;
		ItemsDetailedViewShower.ItemDescriptionClosed -= OnItemDescriptionClosed;
	}

	private void OnItemDescriptionShown( SystemScripts.Items.IItemData _ )
	{
		foreach( var o in Objects )
			o.gameObject.SetActive( false );

		GetComponent<TipScript>().FadeOut();
	}

	private void OnItemDescriptionClosed()
	{
		foreach( var o in Objects )
			o.gameObject.SetActive( true );

		GetComponent<TipScript>().FadeIn();
	}
}
