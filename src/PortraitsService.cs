/*
 * Tracks which player portraits are unlocked and loads portrait sprites from Resources. The
 * server's unlocked list fills UnlockedPortraits and then marks PortraitsInit ready; single
 * unlocks add to the set. The player's own portrait is read from the SmartFox user variable named
 * portrait.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class PortraitsService : Singleton<PortraitsService>, ICommandReceiver
{
	public ServerProp<bool> PortraitsInit = new ServerProp<bool>();

	public PortraitsService()
	{
		UnlockedPortraits = new HashSet<string>();
		Singleton<Server>.Instance.Subscribe(this);
	}

	public HashSet<string> UnlockedPortraits { get; private set; }

	public Character GetOwnPortrait()
	{
		var sf = Singleton<Server>.Instance.SmartFox;
		if (sf != null)
		{
			var user = sf.MySelf;
			var usrvar = user.GetVariable("portrait");
			if (usrvar != null)
			{
				// Enum.Parse throws if the variable's text names no Character value.
				return (Character)Enum.Parse(typeof(Character), usrvar.GetStringValue());
			}
		}
		// Falls back to goldie when there is no SmartFox client or no portrait variable.
		return Character.goldie;
	}

	public Sprite LoadOwnPortrait()
	{
		return LoadPortrait(GetOwnPortrait());
	}

	public Sprite LoadPortrait(Character portrait)
	{
		return Resources.Load<Sprite>("Portraits/" + portrait.ToString());
	}

	public Sprite LoadPortrait(string portrait)
	{
		return Resources.Load<Sprite>("Portraits/" + portrait);
	}

	public bool Receive(Command command)
	{
		var ecommand = command as ExtensionCommand;
		if (ecommand != null)
		{
			if (ecommand.Cmd == "portraits.get_unlocked_portraits")
			{
				SetUnlockedPortraits(ecommand.Params["unlockedPortraits"] as ISFSArray);
				PortraitsInit.SetValueAndReady(true);
				return true;
			} else if (ecommand.Cmd == "portraits.unlock_portrait")
			{
				UnlockedPortraits.Add(ecommand.Params["portrait"] as string);
				return true;
			}
		}

		return false;
	}

	void SetUnlockedPortraits(ISFSArray unlockedPortraitsArray)
	{
		// The unlocked names are the string array stored as the first element of the received
		// array.
		var unlockedPortraits = unlockedPortraitsArray.GetUtfStringArray(0);

		foreach (var unlockedPortrait in unlockedPortraits)
		{
			// Names are added to the existing set, so a repeated response merges rather than
			// replaces, and duplicates are ignored.
			UnlockedPortraits.Add(unlockedPortrait);
		}
	}
}
