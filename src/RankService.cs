/*
 * Holds the player's current rank and the table of all ranks. Going online requests the current
 * rank every time and the full table only while none is stored; Receive publishes the current rank
 * through a ServerProp and builds the table in array order. GetRankInfo looks a rank up in that
 * table by its number.
 */
using System.Collections.Generic;
using UnityEngine;
using ConnectionHandling;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class Rank
{
	public readonly int Num;
	public readonly int Stars;

	public Rank(int rank, int stars)
	{
		Num = rank;
		Stars = stars;
	}

	public Rank(ISFSObject data)
	{
		Num = data.GetInt("num");
		Stars = data.GetInt("stars");
	}

	public override string ToString()
	{
		return string.Format("Rank[{0}][{1}]", Num, Stars);
	}
}

public class RankService : Singleton<RankService>, ICommandReceiver
{

	List<Rank> rankInfo;

	public RankService()
	{
		CurrentRank = new ServerProp<Rank>();
		Singleton<Server>.Instance.Subscribe(this);

		#region online/offline
		Singleton<ConnectionHandler>.Instance.OnlineStatusChanged += OnOnlineStatusChanged;
		OnOnlineStatusChanged(Singleton<ConnectionHandler>.Instance.IsOnline);
		#endregion
	}

	public ServerProp<Rank> CurrentRank { get; private set; }

	public Rank GetRankInfo(Rank rank)
	{
		// Rank numbers start at 1, so Num 3 maps to list index 2; the table must have arrived
		// first, since it is null until then.
		return rankInfo[rank.Num-1];
	}

	void RequestRank()
	{
		Singleton<Server>.Instance.Send(new ExtensionCommand("ranks.get_current_rank"));
	}

	void RequestRankInfo()
	{
		if (rankInfo != null)
		{
			return;
		}
		Singleton<Server>.Instance.Send(new ExtensionCommand("ranks.get_full_rank_info"));
	}

	#region online/offline

	void OnOnlineStatusChanged(bool online)
	{
		if (online)
		{
			RequestRank();
			RequestRankInfo();
		}
	}

	#endregion

	public bool Receive(Command command)
	{
		var ecommand = command as ExtensionCommand;
		if (ecommand != null)
		{
			if (ecommand.Cmd == "ranks.get_current_rank")
			{
				var rankData = (SFSObject)ecommand.Params["rank"];
				// Builds the Rank from the same num and stars keys the data constructor reads.
				CurrentRank.SetValueAndReady(new Rank(rankData.GetInt("num"), rankData.GetInt("stars")));
				Singleton<Logger>.Instance.Log(string.Format("Received rank info: {0}r:{1}s", CurrentRank.Value.Num, CurrentRank.Value.Stars));
				return true;
			}
			if (ecommand.Cmd == "ranks.get_full_rank_info")
			{
				var ranks = (SFSArray)ecommand.Params["ranks"];
				// A new list replaces any earlier table, so position i holds the rank numbered i+1
				// only if the server sends ranks in order.
				rankInfo = new List<Rank>();
				for (var i = 0; i < ranks.Size (); i++) {
					var rankSFSO = ranks.GetSFSObject (i);
					rankInfo.Add (new Rank (rankSFSO));
				}

				Singleton<Logger>.Instance.Log("Received full rank info");
				return true;
			}
		}

		return false;
	}
}
