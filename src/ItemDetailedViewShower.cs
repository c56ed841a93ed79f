/*
 * Opens the shared ItemDetailedView when any listed ItemClickable fires, and closes it when the
 * Blocker button is pressed. Start subscribes to every source and OnDestroy unsubscribes. Closing
 * hides the view and the blocker, removes all blocker listeners and raises ItemDescriptionClosed.
 */
using System;
using SystemScripts.Items;
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailedViewShower : MonoBehaviour {
    public ItemClickable[] ItemSources;
    public Button Blocker;
    public ItemDetailedView ItemDetailedView;

    public event Action ItemDescriptionClosed;

    private void Start() {
        for(var i = 0; i < ItemSources.Length; i++) {
            ItemSources[i].ItemClicked += OnItemClicked;
        }
    }

    private void OnDestroy() {
        for (var i = 0; i < ItemSources.Length; i++) {
            ItemSources[i].ItemClicked -= OnItemClicked;
        }
    }

    private void OnItemClicked(IItemData itemData) {
        // If the view starts inactive, activating it first lets its Awake build the stat lists
        // before InitItemData walks them.
        ItemDetailedView.gameObject.SetActive(true);
        ItemDetailedView.InitItemData(itemData);

        Blocker.gameObject.SetActive(true);
        Blocker.onClick.AddListener(() => OnBlockerClicked());
    }

    private void OnBlockerClicked() {
        ItemDetailedView.gameObject.SetActive(false);
        Blocker.onClick.RemoveAllListeners();
        Blocker.gameObject.SetActive(false);

        if (ItemDescriptionClosed != null)
            ItemDescriptionClosed();
    }
}
