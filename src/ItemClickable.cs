/*
 * Subscribers to ItemClicked receive an item's data whenever RaiseItemClicked is called with it.
 */
using System;
using SystemScripts.Items;
using UnityEngine;

public class ItemClickable : MonoBehaviour
{
    public event Action<IItemData> ItemClicked;

    public void RaiseItemClicked(IItemData itemData)
    {
        if (ItemClicked != null)
            ItemClicked(itemData);
    }
}
