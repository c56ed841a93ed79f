/*
 * Shows one item's details on two pages, stats and descriptions, switched by tweening
 * ScrollContent sideways. InitItemData stores the item and rebuilds the panel: it hides every
 * stat, then enables only those the item's type, id and fields call for. Pointer down records
 * where a press began, and pointer up picks a page from the swipe. Reaching the right page raises
 * DescriptionOpened. Awake must run before InitItemData, since it builds the stat collections
 * every other method walks.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using SystemScripts.Items;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemDetailedView : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {
    //Data
    public IItemData ItemData { get; private set; }

    public Transform ScrollContent;
    public Text NameType, Name;

    public GameObject ItemMain;
    public GameObject ScullIcon;
    public GameObject EliteIcon;
    public GameObject EliteWatermark;

    public ItemStat Damage;
    public ItemStat LinkedDamage;
    public ItemStat Shield;
    public ItemStat Recharge;
    public ItemStat KineticRecharge;
    public ItemStat EnergyCost;
    public ItemStat Vulnerability;
    public ItemStat GreatVulnerability;
    public ItemStat Bullets;
    public ItemStat EnergyBurn;
    public ItemStat EnergyVamp;
    public ItemStat ReturnDamage;
    public ItemStat BloodCost;
    public ItemStat Cleanse;

    public ItemStat Disable;
    public ItemStat Empower;
    public ItemStat EnergLeak;
    public ItemStat Overcharge;
    public ItemStat Poison;
    public ItemStat Protection;

    public Image ItemPicture;
    public Image NoItemIcon;
    public Image ReloadIcon;

    protected Vector2 pointerDownPosition;

    protected List<ItemStat> allItemStats;
    protected Dictionary<string, ItemStat> allStatusEffects;

    public event Action DescriptionOpened;

    private void Awake() {
        // Status-effect stats are kept out of this list and live only in allStatusEffects.
        // LoadItemStats looks them up by StatusEffect.Name, so the dictionary keys must match
        // those names exactly.
        allItemStats = new List<ItemStat> { Damage, LinkedDamage, Shield, Recharge, KineticRecharge, EnergyCost, Vulnerability, GreatVulnerability, Bullets, EnergyBurn, EnergyVamp, BloodCost, ReturnDamage };
        allStatusEffects = new Dictionary<string, ItemStat>() {
            { "Cleanse", Cleanse }, { "Disable", Disable }, { "Empower", Empower }
            , { "Overcharge", Overcharge }, { "Poison", Poison }, { "Protection", Protection }
            , {"EnergyLeak", EnergLeak }
        };
    }

    public void InitItemData(IItemData itemData) {
        ItemData = itemData;
        LoadItemStats();
    }

    public void OnPointerDown(PointerEventData eventData) {
        pointerDownPosition = eventData.position;
    }

    public virtual void OnPointerUp(PointerEventData eventData) {
        float swipeX = eventData.position.x - pointerDownPosition.x;
        // A movement under 2 pixels counts as a tap. A tap left of x 180 goes to the stats page,
        // and any other tap goes to the descriptions page. For example, down at x 300 and up at x
        // 301 gives swipeX 1, so it snaps right.
        if (Mathf.Abs(swipeX) < 2) {
            if (eventData.position.x < 180f) {
                SnapToLeft();
            }
            else {
                SnapToRight();
            }
        }
        else if (swipeX > 0) {
            SnapToLeft();
        }
        else {
            SnapToRight();
        }
    }

    /// <summary>
    /// A positive x shows every stat's description, and zero or negative hides them.
    /// </summary>
    public virtual void OnScroll(Vector2 scroll) {
        if (scroll.x > 0) {
            LoadItemDescriptions();
        }
        else
            UnloadItemDescriptions();
    }

    protected void LoadItemDescriptions() {
        foreach (var stat in allItemStats) {
            stat.EnableDescription();
        }
        if (allStatusEffects == null)
            return;
        foreach (var stat in allStatusEffects.Values) {
            stat.EnableDescription();
        }
    }

    protected void UnloadItemDescriptions() {
        foreach (var stat in allItemStats) {
            stat.DisableDescription();
        }
        foreach (var stat in allStatusEffects.Values) {
            stat.DisableDescription();
        }
    }

    protected virtual void SnapToLeft() {
        // Keeps the current vertical scroll and tweens x back to 0, the stats page, over 0.25
        // seconds.
        float y = ScrollContent.transform.ToRect().anchoredPosition.y;
        ScrollContent.transform.ToRect().DOAnchorPos(new Vector2(0f, y), 0.25f);
    }
    protected virtual void SnapToRight() {
        float y = ScrollContent.transform.ToRect().anchoredPosition.y;
        // x -497 moves the content to the descriptions page. DescriptionOpened fires only after
        // the 0.25 s tween finishes.
        ScrollContent.transform.ToRect().DOAnchorPos(new Vector2(-497f, y), 0.25f)
            .OnComplete(RaiseDescriptionOpened);
    }

    protected void LoadItemStats() {
        // Hiding every stat first stops values from the previously shown item from carrying over.
        UnloadItemStats();
        // With no item, the main block stays hidden, the no-item icon shows, and nothing below
        // runs.
        ItemMain.gameObject.SetActive(ItemData != null);
        if (ItemData != null) {
            ItemPicture.sprite = ItemsService.Instance.LoadItemPictureSprite(ItemData);
        }
        else {
            NoItemIcon.gameObject.SetActive(true);
            return;
        }

        // Elite items show the elite icon and watermark, and all others show ScullIcon instead.
        EliteIcon.SetActive(ItemData.IsElite);
        EliteWatermark.SetActive(ItemData.IsElite);
        ScullIcon.SetActive(!ItemData.IsElite);

        Name.text = Localization.Translate(ItemData.Name);
        NameType.text = Localization.Translate(ItemData.NameType);
        var id = ItemData.ItemId;

        // The default descriptions are reset here because ids 14 and 16 below append extra text to
        // them.
        EnergyCost.Description.text = Localization.Translate("Energy cost to use item");
        Damage.Description.text = Localization.Translate("Damage dealt to opponent");
        switch (ItemData.Type) {
            case ItemType.Weapon: {
                    // Ids 5 and 8 show DamagePercentOppEnergy on LinkedDamage in place of plain
                    // Damage.
                    if (id == 5 || id == 8) {
                        LinkedDamage.SetValue(ItemData.DamagePercentOppEnergy, true);
                    }
                    else {
                        Damage.SetValue(ItemData.Damage);
                    }
                    // Ids 13 to 16 each add one extra: energy burn, a cost note with an asterisk,
                    // energy vamp, or a damage note with an asterisk.
                    if (id == 13) {
                        EnergyBurn.SetValue(ItemData.EnergyBurn);
                    }
                    EnergyCost.SetValue(ItemData.Cost);
                    if (id == 14) {
                        string energyCostDesc = Localization.Translate(" (Energy is decreased with ")
                                                + "<color=#2db8bdff>5</color>"
                                                + Localization.Translate(" for each consecutive use up to maximum of 4 times)");
                        EnergyCost.Description.text = Localization.Translate("Energy cost to use item") + energyCostDesc;
                        EnergyCost.Value.text += "*";
                    }
                    if (id == 15) {
                        EnergyVamp.SetValue(ItemData.EnergyVamp, true);
                    }
                    if (id == 16) {
                        Damage.Value.text += "*";
                        Damage.Description.text = Localization.Translate("Damage dealt to opponent") + Localization.Translate(" (Doubles opponent vulnerability)");
                    }

                    if (ItemData.Bullets > 0) {
                        Bullets.SetValue(ItemData.Bullets);
                        ReloadIcon.gameObject.SetActive(true);
                    }
                }
                break;
            case ItemType.Shield: {
                Shield.SetValue(ItemData.ShieldingPercent, isPercent: true);
                EnergyCost.SetValue(ItemData.Cost);
                    // Zero counts as absent here, so these stats stay hidden from UnloadItemStats.
                    if (ItemData.ReturnDamage != 0) {
                        ReturnDamage.SetValue(ItemData.ReturnDamage);
                    }

                    if (ItemData.RechargeTimesOfDamageDealt != 0) {
                        KineticRecharge.SetValue(ItemData.RechargeTimesOfDamageDealt);
                    }
                }
                break;
            case ItemType.Recharger: {
                Recharge.SetValue(ItemData.Recharge);
                    // Recharger ids from 250 up show GreatVulnerability. Lower ids, such as 200,
                    // show plain Vulnerability.
                    if (id >= 250) {
                        GreatVulnerability.SetValue(ItemData.GreatVulnerability, true);
                    }
                    else {
                        Vulnerability.SetValue(ItemData.Vulnerability);
                    }
                }
                break;
            default:
                break;
        }
        // This runs for every type and writes into the same Bullets stat a weapon may have set, so
        // a positive Uses replaces the bullet count.
        if (ItemData.Uses > 0) {
            Bullets.SetValue(ItemData.Uses);
        }
        if (ItemData.Cleanse) {
            allStatusEffects["Cleanse"].gameObject.SetActive(true);
        }
        if (ItemData.BloodCost > 0) {
            BloodCost.SetValue(ItemData.BloodCost);
        }

        var se = ItemData.StatusEffect;
        if (se == null)
            return;
        // The effect's Name picks the stat, and a name absent from the dictionary throws
        // KeyNotFoundException. For example, Poison with duration 3 shows 3 on the Poison stat.
        var seStat = allStatusEffects[se.Name];
        seStat.SetValue(se.Duration);
        seStat.Description.text = se.GetDescriptionText();
    }

    protected void UnloadItemStats() {
        foreach (var stat in allItemStats) {
            stat.Disable();
        }
        foreach (var stat in allStatusEffects.Values) {
            stat.Disable();
        }
        // LoadItemStats only ever turns these icons on, so they are switched off here.
        ReloadIcon.gameObject.SetActive(false);
        NoItemIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only SnapToRight leads here, so returning to the stats page raises no event.
    /// </summary>
    protected void RaiseDescriptionOpened() {
        if (DescriptionOpened != null)
            DescriptionOpened();
    }
}
