/*
 * Decides whether each one-time tip should appear, combining a PlayerPrefs flag per tip with
 * cached player state. The constructor starts a chain: each inventory update caches the equipped
 * item count and subscribes to the encounter count, whose update caches it and subscribes to
 * scrap, whose update caches scrap and marks AllTipsInited ready. ShouldShow methods combine the
 * flag with these cached values and, for several, the online state; each Shown method stores 1 and
 * saves, so that tip's check fails from then on.
 */
using UnityEngine;
using SystemScripts.Items;

public class TipsService : Singleton<TipsService>
{
    /// <summary>
    /// PlayerPrefs keys, one per tip; a stored 1 marks the tip as shown.
    /// </summary>
    private const string TUTORIAL_TIP 			= "tutorial_tip";
    private const string PLAY_CAPTAIN_TIP		= "play_captain_tip";
    private const string BUY_FIRST_BAG_TIP 		= "buy_first_bag_tip";
    private const string ENTER_INVENTORY_TIP 	= "enter_inventory_tip";
    private const string EQUIP_PISTOL_TIP 		= "equip_pistol_tip";
    private const string BUY_FIRST_ITEM_BOX_TIP = "buy_first_item_box";

    private const string HISTORY_TIP 			= "history_tip";
    private const string ITEM_MORE_INFO_TIP 	= "item_more_info_tip";
    private const string ITEM_EQUIP_TIP 		= "item_equip_tip";

    /// <summary>
    /// Becomes true once scrap arrives, the last link of the chain started by the constructor.
    /// </summary>
    public ServerProp<bool> AllTipsInited { get; private set; }

    /// <summary>
    /// Values held until real data arrives: -1 encounters, an unbounded build size and -1 scrap
    /// make the PlayCaptain, BuyFirstWeaponBag, EnterInventory, EquipPistol and BuyFirstItemBox
    /// checks false.
    /// </summary>
    private int encountersPassed = -1;
    private int buildSize = int.MaxValue;
    private int scrap = -1;

    public TipsService()
    {
        AllTipsInited = new ServerProp<bool>();
        AllTipsInited.Value = false;

        ItemsService.Instance.InventoryUpdate += OnInventoryUpdate;
    }

    /// <summary>
    /// First link of the chain: refreshes buildSize from the equipped items, then subscribes to the
    /// encounter count.
    /// </summary>
    private void OnInventoryUpdate()
    {
        buildSize = ItemsService.Instance.EquippedItems.Length;

        ProvingGroundsService.Instance.EncountersPassed.Subscribe( OnEncountersPassedChanged );
    }

    private void OnEncountersPassedChanged( int encounters )
    {
        encountersPassed = encounters;

        EconomyService.Instance.Scrap.Subscribe( OnScrapReceived );
    }

    private void OnScrapReceived( int scrap )
    {
        this.scrap = scrap;

        AllTipsInited.SetValueAndReady( true );
    }

    public bool Tutorial_ShouldShow()
    {
        return Tutorial_NotShownBefore();
    }

    public bool Tutorial_NotShownBefore()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so every tip counts as unshown until its
        // Shown method stores 1.
        return PlayerPrefs.GetInt( TUTORIAL_TIP ) == 0;
    }

    public void Tutorial_Shown()
    {
        PlayerPrefs.SetInt( TUTORIAL_TIP, 1 );
        // Save writes the flag out at once rather than when the application quits.
        PlayerPrefs.Save();
    }

    public bool PlayCaptain_ShouldShow()
    {
        // Needs the tutorial tip already marked shown, no encounters passed yet (0, not the -1
        // initial value) and a connection.
        return PlayCaptain_NotShowBefore() && !Tutorial_ShouldShow() && encountersPassed == 0 && ConnectionHandling.ConnectionHandler.Instance.IsOnline;
    }

    private bool PlayCaptain_NotShowBefore()
    {
        return PlayerPrefs.GetInt( PLAY_CAPTAIN_TIP ) == 0;
    }

    public void PlayCaptain_Shown()
    {
        PlayerPrefs.SetInt( PLAY_CAPTAIN_TIP, 1 );
        PlayerPrefs.Save();
    }

    public bool BuyFirstWeaponBag_ShouldShow()
    {
        // Needs at least one encounter, at most 3 equipped items, at least 100 scrap and a
        // connection; e.g. 2 encounters, 3 items and 150 scrap pass.
        return BuyFirstWeaponBag_NotShownBefore() && encountersPassed > 0 && buildSize <= 3 && scrap >= 100 && ConnectionHandling.ConnectionHandler.Instance.IsOnline;
    }

    private bool BuyFirstWeaponBag_NotShownBefore()
    {
        return PlayerPrefs.GetInt( BUY_FIRST_BAG_TIP ) == 0;
    }

    public void BuyFirstWeaponBag_Shown()
    {
        PlayerPrefs.SetInt( BUY_FIRST_BAG_TIP, 1 );
        PlayerPrefs.Save();
    }

    public bool EnterInventory_ShouldShow()
    {
        // Above 2 and below 4 means exactly 3 encounters; also held back while the PlayCaptain tip
        // still qualifies.
        return EnterInventory_NotShownBefore() && !PlayCaptain_ShouldShow() && encountersPassed > 2 && encountersPassed < 4 && ConnectionHandling.ConnectionHandler.Instance.IsOnline;
    }

    private bool EnterInventory_NotShownBefore()
    {
        return PlayerPrefs.GetInt( ENTER_INVENTORY_TIP ) == 0;
    }

    public void EnterInventory_Shown()
    {
        PlayerPrefs.SetInt( ENTER_INVENTORY_TIP, 1 );
        PlayerPrefs.Save();
    }

    public bool EquipPistol_ShouldShow()
    {
        // Same window as EnterInventory: exactly 3 encounters passed and PlayCaptain not
        // qualifying.
        return EquipPistol_NotShownBefore() && !PlayCaptain_ShouldShow() && encountersPassed > 2 && encountersPassed < 4 && ConnectionHandling.ConnectionHandler.Instance.IsOnline;
    }

    private bool EquipPistol_NotShownBefore()
    {
        return PlayerPrefs.GetInt( EQUIP_PISTOL_TIP ) == 0;
    }

    public void EquipPistol_Shown()
    {
        PlayerPrefs.SetInt( EQUIP_PISTOL_TIP, 1 );
        PlayerPrefs.Save();
    }

    public bool BuyFirstItemBox_ShouldShow()
    {
        // Depends only on the flag, at least 3000 scrap and a connection.
        return BuyFirstItemBox_NotShownBefore() && scrap >= 3000 && ConnectionHandling.ConnectionHandler.Instance.IsOnline;
    }

    private bool BuyFirstItemBox_NotShownBefore()
    {
        return PlayerPrefs.GetInt( BUY_FIRST_ITEM_BOX_TIP ) == 0;
    }

    public void BuyFirstItemBox_Shown()
    {
        PlayerPrefs.SetInt( BUY_FIRST_ITEM_BOX_TIP, 1 );
        PlayerPrefs.Save();
    }

    public bool HistoryTip_ShouldShow()
    {
        return HistoryTip_NotShownBefore();
    }

    private bool HistoryTip_NotShownBefore()
    {
        return PlayerPrefs.GetInt( HISTORY_TIP ) == 0;
    }

    public void HistoryTip_Shown()
    {
        PlayerPrefs.SetInt( HISTORY_TIP, 1 );
        PlayerPrefs.Save();
    }


    public bool ItemMoreInfo_ShouldShow()
    {
        return ItemMoreInfo_NotShownBefore();
    }

    private bool ItemMoreInfo_NotShownBefore()
    {
        return PlayerPrefs.GetInt( ITEM_MORE_INFO_TIP ) == 0;
    }

    public void ItemMoreInfo_Shown()
    {
        PlayerPrefs.SetInt( ITEM_MORE_INFO_TIP, 1 );
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Counts weapons among owned and equipped items straight from ItemsService; the tip needs more
    /// owned than equipped, e.g. 3 owned and 2 equipped, the ItemMoreInfo tip already marked shown
    /// and fewer than 5 encounters passed.
    /// </summary>
    public bool ItemEquip_ShouldShow()
    {
        int ownWeapons = 0, equippedWeapons = 0;

        var ownItems 		= ItemsService.Instance.OwnItems;
        var equippedItems 	= ItemsService.Instance.EquippedItems;

        foreach( var item in ownItems )
            if( item.Type == ItemType.Weapon )
                ownWeapons++;

        foreach( var item in equippedItems )
            if( item.Type == ItemType.Weapon )
                equippedWeapons++;

        return ItemEquip_NotShownBefore() && !ItemMoreInfo_ShouldShow() && encountersPassed < 5 && ownWeapons > equippedWeapons;
    }

    private bool ItemEquip_NotShownBefore()
    {
        return PlayerPrefs.GetInt( ITEM_EQUIP_TIP ) == 0;
    }

    public void ItemEquip_Shown()
    {
        PlayerPrefs.SetInt( ITEM_EQUIP_TIP, 1 );
        PlayerPrefs.Save();
    }
}
