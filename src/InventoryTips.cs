/*
 * Runs the inventory tutorial chain: first a drag tip for more item info, then three equip tips.
 * Item events drive each step. Snapping an item to its description hides the info tip and starts
 * the first equip tip. Snapping to the buttons swaps the first equip tip for the second, and
 * equipping an item swaps the second for the third. The bool fields record which equip tip is up,
 * so each hide fires only for a shown tip. ItemEquip_Shown is recorded only in HideThirdEquipTip,
 * so inventory updates can restart the equip chain until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryTips : MonoBehaviour {
    public GeneralHandTipScript MoreInfoTip;
    public GeneralHandTipScript FirstEquipItemTip;
    public GeneralHandTipScript SecondEquipItemTip;
    public GeneralHandTipScript ThirdquipItemTip;
    public NewInventory NewInventory;


    private List<InventoryItem> allItems;
    private bool firstEquipTipShown;
    private bool secondEquipTipShown;
    private bool thirdEquipTipShown;

    /// <summary>
    /// Subscribing in Awake means an ItemsLoaded raised from any Start is still caught.
    /// </summary>
    void Awake() {
        NewInventory.InventoryTips = this;
        NewInventory.ItemsLoaded += OnInventoryItemsLoaded;
        Singleton<ItemsService>.Instance.InventoryUpdate += StartEquipTipsIfNeeded;
    }

    void Start() {
        // At most one tip starts here, and the more-info tip takes priority; hiding it leads on
        // into the equip tips.
        Singleton<TipsService>.Instance.AllTipsInited.Once((_) => {
            if (Singleton<TipsService>.Instance.ItemMoreInfo_ShouldShow()) {
                ShowMoreInfoTip();
            } else if (Singleton<TipsService>.Instance.ItemEquip_ShouldShow()) {
                ShowFirstEquipTip();
            }
        });
    }

    void OnDestroy() {
        NewInventory.ItemsLoaded -= OnInventoryItemsLoaded;
        Singleton<ItemsService>.Instance.InventoryUpdate -= StartEquipTipsIfNeeded;
        UnsubscribeFromScrollingEvents();
    }

    void UnsubscribeFromScrollingEvents() {
        if (allItems != null) {
            foreach (var item in allItems) {
                item.SnappedToButtons -= OnItemSnappedToButtons;
                item.SnappedToDescription -= OnItemSnappedToDescription;
                item.EquippedItem -= OnItemEquipped;
            }
        }
    }

    /// <summary>
    /// The list is kept so OnDestroy can detach the same handlers.
    /// </summary>
    void OnInventoryItemsLoaded(List<InventoryItem> allItems) {
        this.allItems = allItems;
        foreach (var item in allItems) {
            item.SnappedToButtons += OnItemSnappedToButtons;
            item.SnappedToDescription += OnItemSnappedToDescription;
            item.EquippedItem += OnItemEquipped;
        }
    }

    void OnItemSnappedToDescription() {
        if (MoreInfoTip.gameObject.activeSelf) {
            HideMoreInfoTip();            
        }
    }

    void OnItemSnappedToButtons() {
        if (firstEquipTipShown) {
            HideFirstEquipTip();            
        }

        if (Singleton<TipsService>.Instance.ItemEquip_ShouldShow()) {
            ShowSecondEquipTip();
        }
    }

    public void ShowMoreInfoTip() {
        MoreInfoTip.gameObject.SetActive(true);        
        // The drag hand starts one second after the wrapper is activated, while the tip is marked
        // shown at once.
        this.Invoke(() => {
            MoreInfoTip.GetComponent<GeneralHandTipScript>().ShowDragTip();
        }, 1);
        Singleton<TipsService>.Instance.ItemMoreInfo_Shown();
    }

    public void HideMoreInfoTip() {
        MoreInfoTip.GetComponent<GeneralHandTipScript>().HideTip();

        if (Singleton<TipsService>.Instance.ItemEquip_ShouldShow()) {
            ShowFirstEquipTip();
        }
    }

    void StartEquipTipsIfNeeded() {
        if (Singleton<TipsService>.Instance.ItemEquip_ShouldShow()) {
            ShowFirstEquipTip();            
        }
    }

    public void ShowFirstEquipTip() {
        FirstEquipItemTip.gameObject.SetActive(true);
        // The hand starts after 0.25 s, but the flag is set before that delayed show runs.
        this.Invoke(() => {
            FirstEquipItemTip.GetComponent<GeneralHandTipScript>().ShowDragTip();
        }, 0.25f);
        firstEquipTipShown = true;
    }

    public void HideFirstEquipTip() {
        FirstEquipItemTip.GetComponent<GeneralHandTipScript>().HideTip();
        firstEquipTipShown = false;
    }

    void ShowSecondEquipTip() {
        SecondEquipItemTip.gameObject.SetActive(true);
        this.Invoke(() => {
            SecondEquipItemTip.GetComponent<GeneralHandTipScript>().ShowTapTip();
        }, 0.25f);
        secondEquipTipShown = true;        
    }

    public void HideSecondEquipTip() {
        SecondEquipItemTip.GetComponent<GeneralHandTipScript>().HideTip();
        secondEquipTipShown = false;
    }

    /// <summary>
    /// alreadyEquipped is ignored, so any equip while the second tip is up moves on to the third.
    /// </summary>
    void OnItemEquipped(InventoryItem item, bool alreadyEquipped) {
        if (secondEquipTipShown) {
            HideSecondEquipTip();
            ShowThirdEquipTip();
        }        
    }

    void ShowThirdEquipTip() {
        ThirdquipItemTip.gameObject.SetActive(true);
        this.Invoke(() => {
            ThirdquipItemTip.GetComponent<GeneralHandTipScript>().ShowTapTip();
        }, 0.25f);
        thirdEquipTipShown = true;
    }

    /// <summary>
    /// Marks the equip tutorial done even when the third tip was never shown.
    /// </summary>
    public void HideThirdEquipTip() {
        Singleton<TipsService>.Instance.ItemEquip_Shown();
        if (thirdEquipTipShown) {
            ThirdquipItemTip.GetComponent<GeneralHandTipScript>().HideTip();
        }
        thirdEquipTipShown = false;
    }    
}
