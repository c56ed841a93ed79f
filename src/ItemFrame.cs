/*
 * Drives one item slot's visuals. Selected and Locked read their state straight back from which
 * child objects are active, so the scene objects are the only store. Setting ItemData swaps the
 * icon sprite, using a fixed disabled icon from Resources for null, and raises ItemDataChanged.
 */
using System;
using SystemScripts.Items;
using UnityEngine;
using UnityEngine.UI;

public class ItemFrame : MonoBehaviour
{
    public GameObject SelectedImage;
    public Image ItemIcon;
    public GameObject LockedOverlay;
    public Image BlinkerImage;

    private IItemData itemData;

    public bool Selected
    {
        get
        {
            return SelectedImage.activeSelf;
        }
        set
        {
            SelectedImage.SetActive(value);
        }
    }

    public bool Locked
    {
        get
        {
            return !ItemIcon.gameObject.activeSelf;
        }
        set
        {
            ItemIcon.gameObject.SetActive(!value);
            LockedOverlay.SetActive(value);
        }
    }
    public virtual IItemData ItemData
    {
        get
        {
            return itemData;
        }
        set
        {
            if (value != null)
            {
                ItemIcon.sprite = ItemsService.Instance.LoadItemIconSprite(value);
            }
            else
                ItemIcon.sprite = Resources.Load<Sprite>("itemsIconsStates_psd/disabledItemIcon");
            // Subscribers get the new value while the getter still returns the old one, because
            // the field is assigned afterward.
            RaiseItemDataChanged(value);
            itemData = value;
        }
    }

    public event Action<IItemData> ItemDataChanged;

    private void RaiseItemDataChanged(IItemData itemData)
    {
        if (ItemDataChanged != null)
            ItemDataChanged(itemData);
    }
}
