/*
 * Keeps the client's copy of the player's inventory and equipped build in step with the server,
 * using SmartFox extension responses that arrive through Receive. Startup runs in a fixed order.
 * The item_templates response fills the id-to-template table and only then requests inventory.get.
 * That response rebuilds OwnItems, stores up to eight equipped IDs and raises InventoryInit
 * followed by InventoryUpdate. Each ItemData pairs a template with the server's per-item record,
 * so templates must be loaded before any item is parsed. Scrapping and slot purchases change local
 * state only when the server's response arrives, and those responses are also reported to
 * AnalyticsService.
 */
using UnityEngine;
using System.Collections.Generic;
using SystemScripts.Items;
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X.Requests;

public class ItemsService : Singleton<ItemsService>, ICommandReceiver
{
	public event Action InventoryInit;
	public event Action InventoryUpdate;	

	public ServerProp<bool> InventoryInited { get; private set;}

	public List<IItemData> OwnItems {
		get;
		private set;
	}

	public string[] EquippedItemsIDs {
		get;
		private set;
	}

	/// <summary>
	/// Produces one entry per equipped ID, in the same order. An ID missing from OwnItems gives a
	/// null entry instead of being dropped, so the array length matches EquippedItemsIDs.
	/// </summary>
	public IItemData[] EquippedItems {
		get{
			List<IItemData> items = new List<IItemData>();
			foreach (string itemID in EquippedItemsIDs) {
				IItemData itemData = OwnItems.Find (delegate(IItemData item) {
					return item.ID == itemID;
				});
				items.Add (itemData);
			}
			return items.ToArray ();
		}
	}

	public IItemData[] CurrentBattleBuild {
		get;
		private set;
	}

	/// <summary>
	/// EquippedItemsIDs stays null until the first inventory.get response, so this method and
	/// EquippedItems belong after InventoryInit.
	/// </summary>
	public bool IsEquipped (string itemID) {
		foreach (string id in EquippedItemsIDs) {
			if(id.Equals (itemID))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Maps template id to its server template. It is null until the item_templates response
	/// arrives.
	/// </summary>
	private Dictionary<int, SFSObject> itemTemplates;

	public ItemsService ()
	{
		Singleton<Logger>.Instance.Log ("ItemsService constructor");
		// Subscribing is what routes server commands to Receive.
		Server.Instance.Subscribe (this);

		InventoryInited = new ServerProp<bool> ();
		OwnItems = new List<IItemData> ();
	}

	public void ScrapItem (IItemData itemData)
	{
		// Only the request is sent. The item leaves OwnItems when the shop.scrap_item response
		// reports success.
		ExtensionCommand command = new ExtensionCommand ("shop.scrap_item");
		command.Params.Add ("itemId", itemData.ID);
		Server.Instance.Send (command);
	}

	public void EquipItemOnASlot (int slotIndex, string itemID)
	{
		// Slots 0 to 7 match the cap of eight applied when the build is loaded. The whole build is
		// resent after every change.
		if (slotIndex < 0 || slotIndex >= 8)
			return;
			
		EquippedItemsIDs [slotIndex] = itemID;
		SendEquippedItemsToServer ();
	}

	public void AddItemToEquippedItems (string itemID)
	{
		// Grows the array by one and appends the ID, so three IDs become four with the new one
		// last. Nothing is sent here, because this runs on the server's own purchase response.
		string[] newArray = new string[EquippedItemsIDs.Length + 1];

		Array.Copy (EquippedItemsIDs, newArray, EquippedItemsIDs.Length);
		newArray [newArray.Length - 1] = itemID;

		EquippedItemsIDs = newArray;
	}


	public ItemData AddItemToInventoryAndRaiseEvent (ISFSObject itemDataObj)
	{
		ItemData itemData = AddItemToInventoryFromSFSData (itemDataObj);
		// The update is handed to ExtensionClass.Invoke with 0.1f rather than raised directly. The
		// returned item is null when its template is unknown.
		ExtensionClass.Invoke (this, RaiseInventoryUpdate, 0.1f);
		return itemData;

	}

	public ItemData ItemDataFromSFSObject (ISFSObject dbItemData)
	{
		int itemId = dbItemData.GetInt ("itemId");
		// An unknown template id is logged and yields null instead of throwing.
		if (!itemTemplates.ContainsKey (itemId)) {
			Singleton<Logger>.Instance.Log ("Unknown item id " + itemId);
			return null;
		}

		return new ItemData (itemTemplates [itemId], dbItemData);
	}

	public List<ItemData> GenerateItemDataFromSFSArray (SFSArray serverData)
	{
		List<ItemData> resultList = new List<ItemData> ();

		// Unlike inventory loading, nulls for unknown templates are kept, so the list has one
		// entry per array element.
		for (int i = 0; i < serverData.Size (); i++) {
			SFSObject dbItemData = (SFSObject)serverData.GetSFSObject (i);
			ItemData itemData = ItemDataFromSFSObject (dbItemData);
			resultList.Add (itemData);
		}

		return resultList;
	}

	public Sprite LoadItemPictureSprite (IItemData itemData)
	{
		return Resources.Load<Sprite> ("ItemPictures_psd/" + itemData.PictureName);
	}

	public Sprite LoadItemIconSprite (IItemData itemData)
	{
		// IconName reads the same template key as PictureName, so the two sprites differ only by
		// resource folder.
		return Resources.Load<Sprite> ("ItemIcons_psd/" + itemData.IconName);
	}

	public Sprite LoadStatusEffectSprite (StatusEffect se)
	{
		return Resources.Load<Sprite> ("all_statusLabels_itemIcons_psd/statusEffect" + se.Name);
	}

	IItemData RemoveItemFromInventory (string itemID)
	{
		for (int i = 0; i < OwnItems.Count; i++) {
			IItemData item = OwnItems [i];

			// Only the first matching ID is removed, and the removal is reported as a scrap.
			if (item.ID == itemID) {
				OwnItems.RemoveAt (i);
				AnalyticsService.Instance.ItemScrapped (item);
				return item;
			}
		}

		return null;
	}

	void ExtractTemplates (SFSArray data)
	{
		// Each call replaces the whole table. A repeated id within one array makes Dictionary.Add
		// throw.
		itemTemplates = new Dictionary<int, SFSObject> ();
		for (int i = 0; i < data.Size (); i++) {
			SFSObject itemTemplate = (SFSObject)data.GetSFSObject (i);
			int itemId = itemTemplate.GetInt ("id");
			itemTemplates.Add (itemId, itemTemplate);
		}
	}

	void ExtractInventoryData (SFSArray inventoryData, SFSArray buildData)
	{
		// At most eight IDs are kept: a build of ten entries keeps its first eight, while one of
		// three keeps all three.
		int equippedArrCap = buildData.Size () > 8 ? 8 : buildData.Size ();	

		EquippedItemsIDs = new string[equippedArrCap];
		for (int i = 0; i < equippedArrCap; i++)
			EquippedItemsIDs [i] = buildData.GetUtfString (i);
		
		Singleton<Logger>.Instance.Log ("Player equipped with " + EquippedItemsIDs.Length + " items");

		// Clearing first makes a repeated inventory.get replace the items rather than append them.
		// Init is raised before update, so the ready flag is set before update listeners run.
		OwnItems.Clear ();
		foreach (ISFSObject item in inventoryData) {
			AddItemToInventoryFromSFSData (item);
		}

		RaiseInventoryInit ();
		RaiseInventoryUpdate ();
	}

	void ExtractCurrentBattleBuildData (SFSArray battleBuild)
	{
		List<ItemData> data = new List<ItemData> ();
		foreach (ISFSObject dbItem in battleBuild) {
			// Unknown templates leave null entries in the battle build.
			data.Add (ItemDataFromSFSObject (dbItem));
		}
		CurrentBattleBuild = data.ToArray ();
	}

	ItemData AddItemToInventoryFromSFSData (ISFSObject itemDataObj)
	{
		ItemData itemData = ItemDataFromSFSObject (itemDataObj);
		// An item without a template is skipped.
		if (itemData == null)
			return null;

		Singleton<Logger>.Instance.Log (LogTag.Inventory, "Adding item " + itemData.ToString (), null);
		OwnItems.Add (itemData);
		return itemData;
	}

	void RequestInventoryDataFromServer ()
	{		
		ExtensionCommand command = new ExtensionCommand ("inventory.get");
		Server.Instance.Send (command);	

		Singleton<Logger>.Instance.Log (LogTag.Inventory, "RequestInventoryDataFromServer()", null);
	}

	void SendEquippedItemsToServer ()
	{
		SFSArray equippedItemArray = new SFSArray ();

		for (int i = 0; i < EquippedItemsIDs.Length; i++) {
			equippedItemArray.AddUtfString (EquippedItemsIDs [i]);
		}
		SFSObject obj = new SFSObject ();
		obj.PutSFSArray ("build", equippedItemArray);

		// Sent straight through the SmartFox client, with the IDs under the "build" key.
		Server.Instance.SmartFox.Send (new ExtensionRequest ("inventory.set_build", obj));

		AnalyticsService.Instance.BuildChanged (EquippedItemsIDs.Length);
	}

	void RaiseInventoryInit ()
	{
		// The ready flag is set before listeners run, so they can read it.
		InventoryInited.SetValueAndReady (true);
		if (InventoryInit != null) {
			InventoryInit ();
		}
	}

	void RaiseInventoryUpdate ()
	{
		if (InventoryUpdate != null)
			InventoryUpdate ();
	}

	public bool Receive (Command command)
	{

		// Returns true only for handled commands. Everything else, including a failed scrap or a
		// refused slot purchase, returns false.
		if (command.Type == SFSEvent.EXTENSION_RESPONSE) {
			ExtensionCommand info = command as ExtensionCommand;

			if (info.Cmd.Equals ("inventory.item_templates")) {
				SFSArray itemTemplate = (SFSArray)info.Params ["itemTemplates"];
				ExtractTemplates (itemTemplate);
				// Inventory is requested only after the templates exist, since parsing items needs
				// them.
				RequestInventoryDataFromServer ();
				return true;

			} else if (info.Cmd.Equals ("inventory.get")) {
				SFSArray inventoryData = (SFSArray)info.Params ["inventory"];
				SFSArray buildData = (SFSArray)info.Params ["build"];
				ExtractInventoryData (inventoryData, buildData);
				return true;

			} else if (info.Cmd.Equals ("shop.scrap_item")) {
				bool success = (bool)info.Params ["result"];
				if (success) {
					string itemId = (string)info.Params ["itemId"];
					RemoveItemFromInventory (itemId);
					return true;
                }
			} else if (info.Cmd.Equals ("shop.buy_build_slot")) {
				// A refused purchase carries no item.
				if (!(bool)info.Params ["result"])
					return false;
				ISFSObject newItem = (ISFSObject)info.Params ["newItem"];
				string itemId = newItem.GetUtfString ("_id");
				// The new item's ID is appended to the build, and BagBought then receives the new
				// build length.
				AddItemToEquippedItems (itemId);
				AnalyticsService.Instance.BagBought (EquippedItemsIDs.Length);
				return true;
				
			} else if (info.Cmd.Equals ("inventory.get_current_battle_build")) {
				SFSArray battleBuild = (SFSArray)info.Params ["build"];
				ExtractCurrentBattleBuildData (battleBuild);
				return true;
			} 

		}

		return false;
	}
		
}
