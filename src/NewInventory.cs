/*
 * Maintains the inventory screen. On each inventory update it destroys the existing item views and
 * creates one per owned item. It files each view into a per-category list chosen by casting the
 * item's type to Category, sorts each list by ItemId and parents it under that category's scroll
 * view. The equipped-slot row mirrors ItemsService.EquippedItems: slots below firstLockedSlot
 * focus their item when clicked, and the rest open the slot-purchase popup. Equipping takes two
 * steps: OnEquipItem sets waitingForCancelEquip and makes the unlocked slots blink and accept a
 * pick, then EquipItem or CancelEquip clears that state and restores the focus handlers. Compare
 * entries are separate copies of item views, and each is destroyed along with its source.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SystemScripts.Items;

public class NewInventory : MonoBehaviour, ICommandReceiver {
  public GameObject ItemPrefab;
  public ScrollRect ItemsScrollRect;


  /// <summary>
  /// Raised at the end of every InventoryUpdate that passes the init check, with the views created
  /// in that pass; compare copies are not included.
  /// </summary>
  public event Action<List<InventoryItem>> ItemsLoaded;

  public RectTransform WeaponsScrollView;
  public RectTransform ShieldsScrollView;
  public RectTransform GeneratorsScrollView;
  public RectTransform GrenadesScrollView;
  public RectTransform CompareItemsScrollView;
  public GameObject WeaponsSelected;
  public GameObject ShieldsSelected;
  public GameObject GeneratorsSelected;
  public GameObject GrenadesSelected;
  public GameObject CompareSelected;

  public CategoryScript CategoryScript;

  public RectTransform EquippedItems;
  public RectTransform EquipTip;

  [NonSerialized]
  public InventoryTips InventoryTips;

  /// <summary>
  /// Starts at the enum's default value, so OnCategoryChange ignores a request for that value until
  /// another category has been chosen.
  /// </summary>
  private Category currentCategory;
  private Dictionary<Category, RectTransform> categoryToScrollView;
  private Dictionary<Category, Image> categoryToCategoryImage;
  private Dictionary<Category, GameObject> categoryToCategorySelected;
  /// <summary>
  /// Holds the live views per category; the Compare list holds extra copies that share an ID with a
  /// view in one of the type lists.
  /// </summary>
  private Dictionary<Category, List<InventoryItem>> categoryToObjCollection;
  private Dictionary<Image, Sequence> blinkerAnimations = new Dictionary<Image, Sequence>();

  /// <summary>
  /// Number of equipped items at the last rebuild; slot indices below it are unlocked, and those
  /// from it up to 8 act as purchase buttons.
  /// </summary>
  private int firstLockedSlot;

  private bool fromShop;

  private Tweener animatingToItem;

  private InventorySounds sounds;

  /// <summary>
  /// True from OnEquipItem until CancelEquip runs; while it is set, locked-slot clicks are ignored
  /// and scrolling cancels the pick.
  /// </summary>
  private bool waitingForCancelEquip;

  /// <summary>
  /// The handlers subscribed here are removed again in OnDestroy.
  /// </summary>
  void Awake() {
    Singleton<ItemsService>.Instance.InventoryUpdate += InventoryUpdate;

    CategoryScript.OnCategoryChange += OnCategoryChange;
  }

  /// <summary>
  /// All four maps get the same five keys, so a lookup by any Category value succeeds in each of
  /// them.
  /// </summary>
  void Start () {
    // Setup dictionaries
    categoryToScrollView = new Dictionary<Category, RectTransform> {
      { Category.Weapons, WeaponsScrollView },
      { Category.Shields, ShieldsScrollView },
      { Category.Rechargers, GeneratorsScrollView },
      { Category.Grenades, GrenadesScrollView },
      { Category.Compare, CompareItemsScrollView },
    };

    categoryToCategoryImage = new Dictionary<Category, Image> {
      { Category.Weapons, CategoryScript.WeaponsImage },
      { Category.Shields, CategoryScript.ShieldsImage },
      { Category.Rechargers, CategoryScript.GeneratorsImage },
      { Category.Grenades, CategoryScript.GrenadesImage },
      { Category.Compare, CategoryScript.CompareImage },
    };

    categoryToCategorySelected = new Dictionary<Category, GameObject> {
      { Category.Weapons, WeaponsSelected },
      { Category.Shields, ShieldsSelected },
      { Category.Rechargers, GeneratorsSelected },
      { Category.Grenades, GrenadesSelected },
      { Category.Compare, CompareSelected }
    };

    categoryToObjCollection = new Dictionary<Category, List<InventoryItem>> {
      { Category.Weapons,    new List<InventoryItem>() },
      { Category.Shields,    new List<InventoryItem>() },
      { Category.Rechargers, new List<InventoryItem>() },
      { Category.Grenades,   new List<InventoryItem>() },
      { Category.Compare,    new List<InventoryItem>() }
    };

    // Builds the screen once directly. It returns early if the inventory is not yet inited, and
    // the event subscribed in Awake then triggers the build later.
    InventoryUpdate();

    Singleton<Server>.Instance.Subscribe(this);

    sounds = FindObjectOfType<InventorySounds>();
  }

  void OnDestroy() {
    Singleton<ItemsService>.Instance.InventoryUpdate -= InventoryUpdate;

    CategoryScript.OnCategoryChange -= OnCategoryChange;

    Singleton<Server>.Instance.Unsubscribe(this);
  }

  /// <summary>
  /// Leaves at once when at least one Weapon and one Recharger are equipped. Otherwise the message
  /// names whatever is missing and joins both with " and ". For example, with a recharger but no
  /// weapon, it reads "This build is missing a weapon!!! ...". Only the OK button of the popup
  /// leaves the scene.
  /// </summary>
  public void CheckBuild() {
    bool hasWeapon = false;
    bool hasPower = false;
    foreach (IItemData itemData in Singleton<ItemsService>.Instance.EquippedItems) {
      if (itemData.Type == ItemType.Weapon) {
        hasWeapon = true;
        continue;
      }

      if (itemData.Type == ItemType.Recharger) {
        hasPower = true;
      }
    }

    if (hasWeapon && hasPower) {
      ToMainScene();
      return;
    }

    string message = "This build is missing ";
    if (!hasWeapon) {
      message += "<color=#ffc547ff>a weapon</color>";
    }
    if (!hasWeapon && !hasPower) {
      message += " and ";
    }
    if (!hasPower) {
      message += "<color=#ffc547ff>a battery or generator</color>";
    }
    message += "!!! It is not advisable that you play without such items. Are you sure you want to save this?";

    PopupShower
      .CreatePopup()
      .SetTitle("Confirm")
      .SetMessage(message)
      .SetMode(ButtonsMode.TwoButtons)
      .Show((ok) => {
        if (ok) {
          ToMainScene();
        }
      });
  }

  private void InventoryUpdate() {
    if (!Singleton<ItemsService>.Instance.InventoryInited.Value) {
      return;
    }

    // Copies the views out first because DestroyInventoryItem removes from these same lists, which
    // would break the enumeration.
    List<InventoryItem> oldItems = new List<InventoryItem>();
    foreach (KeyValuePair<Category, List<InventoryItem>> keyValue in categoryToObjCollection) {
      foreach (InventoryItem inventoryItem in keyValue.Value) {
        oldItems.Add(inventoryItem);
      }
    }

    foreach (InventoryItem item in oldItems) {
      DestroyInventoryItem(item);
    }

    List<IItemData> items = Singleton<ItemsService>.Instance.OwnItems;

    List<InventoryItem> newItems = new List<InventoryItem>();

    foreach (IItemData itemData in items) {
      InventoryItem inventoryItem = InitNewItemObject(itemData);

      // The list is picked by casting the item type to Category, so the numeric values of the two
      // enums must line up; a value with no key throws KeyNotFoundException.
      List<InventoryItem> inventoryItems = categoryToObjCollection[(Category) itemData.Type];
      inventoryItems.Add(inventoryItem);

      newItems.Add(inventoryItem);
    }

    foreach (KeyValuePair<Category, RectTransform> keyValuePair in categoryToScrollView) {
      if (keyValuePair.Key == Category.Compare) {
        continue;
      }
      List<InventoryItem> inventoryItems = categoryToObjCollection[keyValuePair.Key];
      // Sorts ascending by ItemId; ids 7 and 3 give 7 - 3 = 4, so 3 is placed first. FocusItem
      // relies on this order to compute scroll offsets.
      inventoryItems.Sort((item1, item2) => item1.ItemData.ItemId - item2.ItemData.ItemId);
      AttachItems(inventoryItems, keyValuePair.Value);
    }

    // Shows the equipped count against the fixed cap of eight, e.g. "Equipped Items 3/8".
    EquippedItems.Find("EquippedItemsCount").GetComponent<Text>().text =
      String.Format("{0} {1}/8", Localization.Translate("Equipped Items"), Singleton<ItemsService>.Instance.EquippedItems.Length);

    Transform slotsTransform = EquippedItems.Find("Slots");
    int i;
    // Slots needs at least eight children, since this loop and the next one index up to 8.
    for (i = 0; i < Singleton<ItemsService>.Instance.EquippedItems.Length; i++) {
      Transform t = slotsTransform.GetChild(i);
      ItemFrame itemFrame = t.GetComponent<ItemFrame>();
      itemFrame.Locked = false;

      IItemData itemData = Singleton<ItemsService>.Instance.EquippedItems[i];
      itemFrame.ItemData = itemData;

      InventoryItem item = FindInventoryItemFromItemID(itemData.ID);
      item.IsEquipped = true;

      t.GetComponent<Button>().onClick.RemoveAllListeners();
      // itemData is declared inside the loop body, so each listener keeps its own item rather than
      // the last one.
      t.GetComponent<Button>().onClick.AddListener(() => {
        FocusItem(itemData);
      });
    }

    // i now equals the equipped count: with 3 equipped, firstLockedSlot is 3 and slots 3 to 7
    // become purchase buttons.
    firstLockedSlot = i;
    for (; i < 8; i++) {
      slotsTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
      // Ignored while a pick is pending; otherwise it opens the purchase popup from the SlotScript
      // on the Slots object.
      slotsTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(() => {
        if (waitingForCancelEquip) {
          return;
        }
        slotsTransform.GetComponent<SlotScript>().ShowAddSlotPopup();
        CancelEquip();
      });
    }

    UpdateCategoriesCount();

    if (ItemsLoaded != null) {
      ItemsLoaded(newItems);
    }
  }

  /// <summary>
  /// Every view gets the three event handlers here, and DestroyInventoryItem unhooks them before
  /// the object is destroyed.
  /// </summary>
  private InventoryItem InitNewItemObject(IItemData itemData) {
    GameObject itemGo = Instantiate(ItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
    var item = itemGo.GetComponent<InventoryItem>();
    item.InitItemData(itemData);
    item.CompareToggled += OnCompareToggle;
    item.EquippedItem += OnEquipItem;
    item.ScrappedItem += OnScrappedItem;
    return item;
  }

  /// <summary>
  /// Destroys any child of the view that is not in the list, then parents each listed item under
  /// the view.
  /// </summary>
  private void AttachItems(List<InventoryItem> items, RectTransform scrollView) {

    List<InventoryItem> toDestroy = new List<InventoryItem>();
    foreach (Transform child in scrollView) {
      InventoryItem scrollViewInventoryItem = child.GetComponent<InventoryItem>();
      if (!items.Contains(scrollViewInventoryItem)) {
        toDestroy.Add(scrollViewInventoryItem);
      }
    }

    foreach (InventoryItem inventoryItem in toDestroy) {
      DestroyInventoryItem(inventoryItem);
    }

    foreach (InventoryItem item in items) {
      Transform itemTransform = item.transform;
      itemTransform.SetParent(scrollView);
      // SetParent without a second argument keeps world scale, so the local scale is reset to 1
      // after moving the item under the scroll view.
      itemTransform.localScale = Vector3.one;
    }
  }

  /// <summary>
  /// Swaps the category icons between the "Inventory_psd/&lt;Name&gt;" and "&lt;Name&gt;Active"
  /// sprites, toggles the highlights and scroll views, and points ItemsScrollRect at the new view.
  /// </summary>
  private void OnCategoryChange(Category newCategory) {
    if (currentCategory == newCategory) {
      return;
    }
    Singleton<Logger>.Instance.Log(LogTag.InventoryScene, "Category changed = " + newCategory, null);

    ItemsScrollRect.StopMovement();

    // Change previous category image and highlight to deactive
    categoryToCategoryImage[currentCategory].sprite =
      Resources.Load<Sprite>("Inventory_psd/" + Enum.GetName(typeof (Category), currentCategory));
    categoryToCategorySelected[currentCategory].SetActive(false);

    // Change new category image and highlight to active
    categoryToCategoryImage[newCategory].sprite =
      Resources.Load<Sprite>("Inventory_psd/" + Enum.GetName(typeof(Category), newCategory) + "Active");
    categoryToCategorySelected[newCategory].SetActive(true);

    // Compare copies are created without a parent, so they are put under the compare view only
    // when switching to it.
    if (newCategory == Category.Compare) {
      AttachItems(categoryToObjCollection[Category.Compare], CompareItemsScrollView);
    }

    // The old view is hidden before currentCategory is overwritten, because this line looks the
    // view up through the old value.
    categoryToScrollView[currentCategory].gameObject.SetActive(false);

    currentCategory = newCategory;

    categoryToScrollView[currentCategory].gameObject.SetActive(true);

    // The count label is taken from the view's childCount, so it counts whatever is actually
    // parented under it.
    categoryToCategoryImage[currentCategory].GetComponentInChildren<Text>().text =
      categoryToScrollView[currentCategory].childCount.ToString();

    // Each row's inner scroll content goes back to the origin and the row is reset, so rows always
    // open in their default state.
    foreach (Transform childOfChild in categoryToScrollView[currentCategory]) {
      childOfChild.GetComponent<ScrollRect>().content.localPosition = new Vector3(0, 0, 0);
      childOfChild.GetComponent<InventoryItem>().ResetToDefault();
    }

    ItemsScrollRect.content = categoryToScrollView[currentCategory];
  }

  /// <summary>
  /// Turning compare on adds a fresh copy marked IsCompared. Turning it off destroys the first copy
  /// with the same ID and clears IsCompared on the original view.
  /// </summary>
  private void OnCompareToggle(InventoryItem item, bool on) {
    if (sounds != null) {
      sounds.PlaySound(sounds.Compare);
    }

    List<InventoryItem> compareItems = categoryToObjCollection[Category.Compare];
    IItemData itemData = item.ItemData;
    InventoryItem newItem;

    if (on) {
      newItem = InitNewItemObject(itemData);
      compareItems.Add(newItem);

      newItem.IsCompared = true;
    } else {
      newItem = compareItems.Find(i => i.GetComponent<InventoryItem>().ItemData.ID == itemData.ID);
      // The copy leaves the Compare list before the lookup below, so that lookup returns the
      // original view and not the copy.
      compareItems.Remove(newItem);
      DestroyInventoryItem(newItem);

      // Compare on Inventory Item button off
      FindInventoryItemFromItemID(itemData.ID).IsCompared = false;
    }

    // Only the Compare label is refreshed here; DestroyInventoryItem on the off path has already
    // refreshed every label.
    CategoryScript.CompareImage.GetComponentInChildren<Text>().text = compareItems.Count.ToString();
  }

  private void OnScrappedItem(InventoryItem scrappedItem) {
    // Cancels any pending pick first, so the slots stop blinking while a popup is up.
    CancelEquip();

    // Equipped items are refused before any confirmation is offered.
    if (Singleton<ItemsService>.Instance.IsEquipped(scrappedItem.ItemData.ID)) {
      PopupShower.CreatePopup().
        SetTitle(Localization.Translate("Nope")).
        SetMessage(Localization.Translate("You cannot recycle equipped items!")).
        SetMode(ButtonsMode.CloseButton);
      return;
    }

    // The message shows the current scrap and the BreakItemEarn amount. Only OK scraps the item
    // through ItemsService and destroys its view, together with any compare copy.
    PopupShower.CreatePopup().
      SetTitle(Localization.Translate("Scrapping")).
      SetMessage(Localization.Translate("You Have ") +
                 "<color=#ffc547ff>" + Singleton<EconomyService>.Instance.Scrap.Value + Localization.Translate(" Scrap") + "</color>" +
                 Localization.Translate(". Do you want to recycle this item for ") +
                 "<color=#ffc547ff>" + Singleton<EconomyService>.Instance.BreakItemEarn.Value + Localization.Translate(" Scrap") + "</color>?").
                 SetMode(ButtonsMode.TwoButtons).
                 Show((ok) => {
                   if (ok) {
                     if (sounds != null) {
                       sounds.PlaySound(sounds.Recycle);
                     }
                     Singleton<ItemsService>.Instance.ScrapItem(scrappedItem.ItemData);
                     DestroyInventoryItem(scrappedItem);
                   }
                 });

    // Logged as soon as the popup is created, before the player answers it.
    Singleton<Logger>.Instance.Log(LogTag.InventoryScene, "Item scrapped = " + scrappedItem.Name, null);
  }

  /// <summary>
  /// Records whether the equipped-items panel was active, so that AfterEquip can restore it once
  /// the pick ends. It then arms each unlocked slot to take the item.
  /// </summary>
  private void OnEquipItem(InventoryItem item, bool alreadyEquipped = false) {
    EquippedItemsScript equippedItemsScript = EquippedItems.GetComponent<EquippedItemsScript>();
    equippedItemsScript.EquippedItemsActiveOnEquip = equippedItemsScript.EquippedItemsActive;
    equippedItemsScript.EquippedItemsActive = false;
    equippedItemsScript.EquippedItemsClicked();

    waitingForCancelEquip = true;

    EquipTip.gameObject.SetActive(true);

    // Sequences from an earlier pick are killed before their references are dropped, as a pick
    // still pending was never killed by CancelEquip.
    foreach (Sequence blinkerAnimation in blinkerAnimations.Values) {
      blinkerAnimation.Kill();
    }
    blinkerAnimations.Clear();

    Transform slotsTransform = EquippedItems.Find("Slots");
    for (int i = 0; i < firstLockedSlot; i++) {
      // The index is copied into the loop body so each click handler captures its own slot.
      int slotIndex = i;
      Transform slotTransform = slotsTransform.GetChild(slotIndex);
      // The item in the slot is captured when the pick starts, and EquipItem treats it as the item
      // being replaced.
      InventoryItem oldItem = FindInventoryItemFromItemID(Singleton<ItemsService>.Instance.EquippedItemsIDs[slotIndex]);
      Button button = slotTransform.GetComponent<Button>();
      Image blinkerImage = slotTransform.GetComponent<ItemFrame>().BlinkerImage;

      // Sets the fade to zero at once, so every blink cycle starts from transparent.
      blinkerImage.DOFade(0, 0);
      Sequence blinkerAnimation = DOTween.Sequence();
      blinkerAnimation.Append(blinkerImage.DOFade(0.25f, 1));
      blinkerAnimation.Append(blinkerImage.DOFade(0, 1));
      // Restarting on completion makes the 1 s up, 1 s down fade loop until CancelEquip kills it.
      blinkerAnimation.OnComplete(() => blinkerAnimation.Restart());
      blinkerAnimations.Add(blinkerImage, blinkerAnimation);

      // Replaces the slot's focus handler; CancelEquip puts a focus handler back.
      button.onClick.RemoveAllListeners();
      button.onClick.AddListener(() => {
        if (sounds != null) {
          sounds.PlaySound(sounds.Equip);
        }
        InventoryTips.HideThirdEquipTip();
        EquipItem(oldItem, item, slotIndex, alreadyEquipped);
      });
    }
  }

  /// <summary>
  /// When alreadyEquipped is true, the move becomes a swap. If the picked item sits in slot 2 and
  /// is dropped on slot 0, slot 2 receives slot 0's old item. Otherwise the equipped flags move
  /// from the old item to the new one. In both cases ItemsService is updated for the target slot
  /// and the pick is closed.
  /// </summary>
  private void EquipItem(InventoryItem oldItem, InventoryItem newItem, int slotIndex, bool alreadyEquipped = false) {
    Transform slotsTransform = EquippedItems.Find("Slots");
    Transform slotTransform = slotsTransform.GetChild(slotIndex);
    ItemFrame itemFrame = slotTransform.GetComponent<ItemFrame>();

    itemFrame.ItemData = newItem.ItemData;

    List<InventoryItem> compareItems = categoryToObjCollection[Category.Compare];
    if (!alreadyEquipped) {
      oldItem.IsEquipped = false;
      newItem.IsEquipped = true;

      // Mostly same item that was previously equpped now is not
      InventoryItem compareItem = compareItems.Find(i => i.ItemData.ID == oldItem.ItemData.ID);
      if (compareItem != null) {
        compareItem.IsEquipped = false;
      }

      Singleton<AnalyticsService>.Instance.ItemEquipped(newItem.ItemData.ItemId);
    } else {
      // Searches only the slots backed by an equipped item, skipping the target slot itself.
      for (int i = 0; i < Singleton<ItemsService>.Instance.EquippedItems.Length; i++) {
        if (i == slotIndex) {
          continue;
        }
        Transform otherSlotTransform = slotsTransform.GetChild(i);
        ItemFrame otherItemFrame = otherSlotTransform.GetComponent<ItemFrame>();
        if (otherItemFrame.ItemData.ID == newItem.ItemData.ID) {
          Singleton<ItemsService>.Instance.EquipItemOnASlot(i, oldItem.ItemData.ID);
          otherItemFrame.ItemData = oldItem.ItemData;
          break;
        }
      }
    }

    Singleton<ItemsService>.Instance.EquipItemOnASlot(slotIndex, newItem.ItemData.ID);

    // Passing true also resets the rows of the current category after the pick closes.
    CancelEquip(true);

    Singleton<Logger>.Instance.Log(LogTag.InventoryScene, "Item equipped = " + newItem.ItemData.Name, null);
  }

  private void AfterEquip() {
    EquippedItemsScript equippedItemsScript = EquippedItems.GetComponent<EquippedItemsScript>();
    // Reopens the panel only if it was inactive when the pick started, then marks it so this is
    // not done again.
    if (!equippedItemsScript.EquippedItemsActiveOnEquip) {
      equippedItemsScript.EquippedItemsActive = true;
      equippedItemsScript.EquippedItemsClicked();
      equippedItemsScript.EquippedItemsActiveOnEquip = true;
    }
  }

  public void CancelEquip(bool equipped = false) {
    // Does nothing unless a pick is pending, so repeated calls from scroll, scrap and equip have
    // no effect.
    if (!waitingForCancelEquip) {
      return;
    }

    EquipTip.gameObject.SetActive(false);

    waitingForCancelEquip = false;

    // Kills each blink loop and sets its image straight back to transparent. The map itself is
    // cleared by the next OnEquipItem.
    foreach (KeyValuePair<Image, Sequence> blinkerAnimation in blinkerAnimations) {
      blinkerAnimation.Value.Kill();
      blinkerAnimation.Key.DOFade(0, 0);
    }

    for (int i = 0; i < firstLockedSlot; i++) {
      int slotIndex = i;
      Transform slotTransform = EquippedItems.Find("Slots").GetChild(slotIndex);
      slotTransform.GetComponent<Button>().onClick.RemoveAllListeners();
      slotTransform.GetComponent<Button>().onClick.AddListener(() => {
        // Reads EquippedItems when clicked, not when the handler is added, so later changes to
        // slot contents are reflected.
        IItemData itemData = Singleton<ItemsService>.Instance.EquippedItems[slotIndex];
        FocusItem(itemData);
      });
    }

    AfterEquip();

    if (equipped) {
      foreach (Transform childOfChild in categoryToScrollView[currentCategory]) {
        childOfChild.GetComponent<ScrollRect>().content.localPosition = new Vector3(0, 0, 0);
        childOfChild.GetComponent<InventoryItem>().ResetToDefault();
      }
    }
  }

  /// <summary>
  /// Finds the item's index in its sorted type list, switches to its category, then scrolls the
  /// view to index times row height. For example, index 3 with 200-unit rows gives y = 600. The
  /// item is highlighted once the scroll ends.
  /// </summary>
  private void FocusItem(IItemData itemData) {
    ItemsScrollRect.StopMovement();

    InventoryItem focusInventoryItem = null;
    Category focusCategory = Category.Weapons;
    RectTransform focusingCatScrollView = null;
    int position = 0;
    // Scans the type lists only; Compare holds duplicates, whose index is not the type view's.
    foreach (KeyValuePair<Category, List<InventoryItem>> keyValuePair in categoryToObjCollection) {
      if (keyValuePair.Key == Category.Compare) {
        continue;
      }
      for (int i = 0; i < keyValuePair.Value.Count; i++) {
        InventoryItem item = keyValuePair.Value[i];
        if (item.ItemData.ID != itemData.ID) {
          continue;
        }

        position = i;
        focusInventoryItem = item;
        focusCategory = (Category) focusInventoryItem.ItemData.Type;
        focusingCatScrollView = categoryToScrollView[focusCategory];
        break;
      }
    }

    // Switching first makes the target's scroll view the active content before its position is
    // animated.
    OnCategoryChange(focusCategory);

    float itemHeight = focusInventoryItem.transform.ToRect().GetHeight();
    RectTransform focusingCatScrollViewTransform = focusingCatScrollView.transform.ToRect();

    animatingToItem = focusingCatScrollViewTransform.DOAnchorPos(new Vector2(focusingCatScrollViewTransform.anchoredPosition.x, position * itemHeight),
        0.25f);

    // The highlight waits for the scroll tween when it is still running, and otherwise runs at
    // once.
    if (animatingToItem != null) {
      if (animatingToItem.IsPlaying()) {
        animatingToItem.OnComplete(() => HighlightItem(focusInventoryItem));
      } else {
        HighlightItem(focusInventoryItem);
      }
    } else {
      HighlightItem(focusInventoryItem);
    }
  }

  /// <summary>
  /// Sets the highlight transparent at once, fades it to 0.5 over 0.5 s, then back to 0 over 0.5 s.
  /// </summary>
  private void HighlightItem(InventoryItem item) {
    var highlight = item.HighlightImage;
    highlight.DOFade(0, 0).OnComplete(() => {
        highlight.DOFade(0.5f, 0.5f).OnComplete(() => {
            highlight.DOFade(0, 0.5f);
          });
      });
  }

  /// <summary>
  /// Every row of the current category is reset, and any pending pick is cancelled.
  /// </summary>
  public void OnScroll(Vector2 change) {
    List<InventoryItem> items = categoryToObjCollection[currentCategory];
    foreach (InventoryItem item in items) {
      item.ResetToDefault(true);
    }

    if (waitingForCancelEquip) {
      CancelEquip();
    }
  }

  private void DestroyInventoryItem(InventoryItem item) {
    List<InventoryItem> compareItems = categoryToObjCollection[Category.Compare];
    // A compare copy is removed from its list before the recursive call, so that call does not
    // find the same copy again; the recursion stops when no copy with the ID remains.
    InventoryItem inventoryItem = compareItems.Find(i => i.ItemData.ID == item.ItemData.ID);
    if (inventoryItem != null) {
      compareItems.Remove(inventoryItem);
      DestroyInventoryItem(inventoryItem);
    }

    item.CompareToggled -= OnCompareToggle;
    item.EquippedItem -= OnEquipItem;
    item.ScrappedItem -= OnScrappedItem;

    Category category = (Category) item.ItemData.Type;
    List<InventoryItem> items = categoryToObjCollection[category];
    // For a compare copy this finds nothing in the type list, and List.Remove simply returns
    // false.
    items.Remove(item);

    Destroy(item.gameObject);

    // Labels are refreshed after every destroy, so the counts stay right while InventoryUpdate
    // removes views one by one.
    UpdateCategoriesCount();
  }

  private void UpdateCategoriesCount() {
    // Also writes the Compare label, from the number of copies.
    foreach (KeyValuePair<Category, List<InventoryItem>> keyValuePair in categoryToObjCollection) {
      int count = keyValuePair.Value.Count;

      Image categoryImage = categoryToCategoryImage[keyValuePair.Key];
      categoryImage.GetComponentInChildren<Text>().text = count.ToString();
    }
  }

  /// <summary>
  /// Returns the first view with the ID found while walking the maps, or null when none matches.
  /// </summary>
  private InventoryItem FindInventoryItemFromItemID(string itemId) {
    foreach (KeyValuePair<Category, List<InventoryItem>> keyValuePair in categoryToObjCollection) {
      foreach (InventoryItem itemInCol in keyValuePair.Value) {
        if (itemInCol.ItemData.ID == itemId) {
          return itemInCol;
        }
      }
    }

    return null;
  }

  private void ToMainScene() {
    var funcParams = new Dictionary<string, object>();
    // Tells the main scene to show the shop screen when this screen was opened from the shop, and
    // the inventory screen otherwise.
    if (fromShop) {
      funcParams.Add("screen", MainSceneState.Shop1);
    } else {
      funcParams.Add("screen", MainSceneState.Inventory);
    }

    // The command is sent before the scene load, so the focus request is already out when
    // MainScene starts loading.
    Singleton<Server>.Instance.Send(new InternalCommand("mainscreen.focusscreen", funcParams));

    SceneLoader.LoadScene("MainScene");
  }


  /// <summary>
  /// Handles only InternalCommand and returns true for the two types it knows. inventory.focusitem
  /// needs an "itemData" parameter that casts to IItemData.
  /// </summary>
  public bool Receive(Command command) {
    var cmd = command as InternalCommand;
    if (cmd == null) {
      return false;
    }

    if (cmd.Type == "inventory.fromshop") {
      fromShop = true;
      return true;
    }

    if (cmd.Type == "inventory.focusitem") {
      var itemData = (IItemData) cmd.Params["itemData"];
      FocusItem(itemData);
      return true;
    }

    return false;
  }
}
