/*
 * Fetches the proving grounds encounters and the number passed. Both requests are sent once
 * ItemsService raises InventoryInit, and the replies are published through ServerProps. The
 * encounter list is also parsed into EncounterData, converting any item through ItemsService, and
 * GetEncounters and GetEncounterAt read from it.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using SystemScripts.Items;

public class ProvingGroundsService : Singleton<ProvingGroundsService>, ICommandReceiver
{
	private List<EncounterData> encounters;

	public ProvingGroundsService()
	{
		EncountersInfo = new ServerProp<ISFSArray> ();
		EncountersPassed = new ServerProp<int> ();

		Singleton<ItemsService>.Instance.InventoryInit += OnInventoryInit;

		encounters = new List<EncounterData> ();
		Singleton<Server>.Instance.Subscribe(this);
	}

	public ServerProp<ISFSArray> EncountersInfo { get; private set; }

	public ServerProp<int> EncountersPassed { get; private set; }

	public bool Receive(Command command)
	{
		var ecommand = command as ExtensionCommand;
		if (ecommand != null)
		{
			if (ecommand.Cmd == "proving_grounds.get_encounters_info")
			{
				var encountersArray = (ISFSArray)ecommand.Params ["encountersInfo"];
				// Parsing happens before publishing, so a subscriber to EncountersInfo already
				// sees the new list through GetEncounters.
				SetEncounters(encountersArray);
				EncountersInfo.SetValueAndReady(encountersArray);
				Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "Receive encountersArray.Count = "+encountersArray.Count, null);
				return true;
			}
			if (ecommand.Cmd == "proving_grounds.get_encounters_passed")
			{
				var encountersPassed = (int)ecommand.Params ["encountersPassed"];
				Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "Receive encountersPassed = "+encountersPassed, null);
				EncountersPassed.SetValueAndReady(encountersPassed);
				return true;
			}
		}
		return false;
	}

	void OnInventoryInit()
	{
		Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "OnInventoryInit", null);
		Singleton<Server>.Instance.Send(new ExtensionCommand("proving_grounds.get_encounters_info"));
		Singleton<Server>.Instance.Send(new ExtensionCommand("proving_grounds.get_encounters_passed"));
	}

	void SetEncounters(ISFSArray encountersArray)
	{
		// A repeated response replaces the list.
		encounters.Clear();
		for (var i = 0; i < encountersArray.Size(); i++)
		{
			var sfsenc = encountersArray.GetSFSObject(i);

			ItemData item = null;
			// An encounter may carry an item, scrap, both or neither; missing ones stay null and
			// 0.
			var scrap = 0;
			if (sfsenc.ContainsKey("item")) item = Singleton<ItemsService>.Instance.ItemDataFromSFSObject(sfsenc.GetSFSObject("item"));
			if (sfsenc.ContainsKey("scrap")) scrap = sfsenc.GetInt("scrap");

			encounters.Add(new EncounterData(sfsenc, item, scrap));
		}
	}

	public List<EncounterData> GetEncounters()
	{
		// Returns the live list, which the next encounters response clears and refills.
		return encounters;
	}

	public EncounterData GetEncounterAt(int index)
	{
		// The index must be within the parsed list, else List throws ArgumentOutOfRangeException.
		return encounters[index];
	}
}
