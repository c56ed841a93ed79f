/*
 * Tracks the player's shop economy values from the server. When the connection goes online it asks
 * for scrap and for shop info, and Receive stores the replies in ServerProps that notify
 * listeners.
 */
using System;
using UnityEngine;
using ConnectionHandling;
using Sfs2X.Entities.Data;

public class EconomyService : Singleton<EconomyService>, ICommandReceiver
{
	public EconomyService()
	{
		Singleton<Server>.Instance.Subscribe(this);
		#region online/offline
		Singleton<ConnectionHandler>.Instance.OnlineStatusChanged += OnOnlineStatusChanged;
		// Calling the handler with the current status covers the case where the connection is
		// already up when the service is created.
		OnOnlineStatusChanged(Singleton<ConnectionHandler>.Instance.IsOnline);
		#endregion
		Scrap = new ServerProp<int>();
		BoxPrice = new ServerProp<int>();
		Boxes = new ServerProp<int>();
		BreakItemEarn = new ServerProp<int>();
		NextBuildSlotPrice = new ServerProp<int>();
	}

	public ServerProp<int> Scrap { get; private set; }

	public ServerProp<int> BoxPrice { get; private set; }

	public ServerProp<int> Boxes { get; private set; }

	public ServerProp<int> BreakItemEarn { get; private set; }

	public ServerProp<int> NextBuildSlotPrice { get; private set; }

	void RequestScrap()
	{
		var scrapCmd = new ExtensionCommand("shop.get_scrap");
		Singleton<Server>.Instance.Send(scrapCmd);
	}

	void RequestInfo()
	{
		var infoCmd = new ExtensionCommand("shop.info");
		Singleton<Server>.Instance.Send(infoCmd);
	}

	#region online/offline

	void OnOnlineStatusChanged(bool online)
	{
		if (online)
		{
			RequestScrap();
			RequestInfo();
		}
	}

	#endregion

	public bool Receive(Command command)
	{
		var ecommand = command as ExtensionCommand;
		if (ecommand != null)
		{
			if (ecommand.Cmd == "shop.get_scrap")
			{
				// Values are unboxed with a direct cast, so each must arrive as an int.
				var scrap = (int)ecommand.Params["scrap"];
				Singleton<Logger>.Instance.Log("Received scrap " + scrap);
				Scrap.SetValueAndReady(scrap);
				return true;
			}
			if (ecommand.Cmd == "shop.info")
			{
				Singleton<Logger>.Instance.Log("Received shop info");
				// The four values are published one at a time, so a listener on one may run before
				// the later ones are set.
				Boxes.SetValueAndReady((int)ecommand.Params["boxes"]);
				BoxPrice.SetValueAndReady((int)ecommand.Params["boxPrice"]);
				BreakItemEarn.SetValueAndReady((int)ecommand.Params["breakItemEarn"]);
				NextBuildSlotPrice.SetValueAndReady((int)ecommand.Params["nextBuildSlotPrice"]);

				return true;
			}
		}

		return false;
	}
}
