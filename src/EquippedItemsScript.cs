/*
 * Slides the equipped-items panel between two anchored heights on each click, after cancelling any
 * pending equip on the inventory.
 */
using UnityEngine;

public class EquippedItemsScript : MonoBehaviour
{
	public NewInventory InventoryScript;
	public RectTransform EquippedItems;
	public bool EquippedItemsActive;
	public bool EquippedItemsActiveOnEquip;

	public void EquippedItemsClicked()
	{
		// The cancel runs on every click, before the flag flips, whether the panel is opening or
		// closing.
		InventoryScript.CancelEquip(false);

		// Activate or not
		EquippedItemsActive = !EquippedItemsActive;

		//Move the UI accordingly
		if (EquippedItemsActive)
		{
			EquippedItems.anchoredPosition = new Vector3(0, 210);
		}
		else
		{
			EquippedItems.anchoredPosition = new Vector3(0, -145);
		}
	}
}
