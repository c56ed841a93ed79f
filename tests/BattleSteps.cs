using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;
using static GameServer.Server;

/// <summary>The requests the server got (its log), the battle messages the client got; short server delays.</summary>
sealed class BattleWatch : ICommandReceiver
{
	readonly StringWriter log = new StringWriter();
	readonly HashSet<Command> seen = new HashSet<Command>();
	public readonly List<ISFSObject> Results = new List<ISFSObject>();
	public Dictionary<string, object> OppInfo;

	public BattleWatch(GameRun game, int botPlayMs)
	{
		game.GameServer.Output = log;
		game.GameServer.BotMatchDelayMs = 100;
		game.GameServer.BotPlayDelayMs = botPlayMs;
		// The client reloads BattleScene (about 1.5 s of overlay) before the next game's pushes.
		game.GameServer.ReplayDelayMs = 500;
		Singleton<Server>.Instance.Subscribe(this);
	}

	/// <summary>The arguments of each request cmd, e.g. "{itemIndex:0}".</summary>
	public string[] Requests(string cmd)
	{
		string all;
		lock (log)
		{
			all = log.ToString();
		}
		var marker = "] > " + cmd + " ";
		return all.Split('\n').Where(l => l.Contains(marker)).Select(l => l.Substring(l.IndexOf(marker) + marker.Length).Trim()).ToArray();
	}

	public bool Receive(Command command)
	{
		if (command is ExtensionCommand cmd && seen.Add(command))
		{
			if (cmd.Cmd == "game.play")
			{
				Results.Add((ISFSObject)cmd.Params["playresult"]);
			}
			else if (cmd.Cmd == "game.opponent_info")
			{
				OppInfo = cmd.Params;
			}
		}
		return false;
	}

	public string OppName => (string)OppInfo["opponentName"];

	static IEnumerable<ISFSObject> Each(ISFSArray array) => array == null ? new ISFSObject[0] : Enumerable.Range(0, array.Size()).Select(array.GetSFSObject);

	/// <summary>A side's health and energy by the last GameBegin and the commands since.</summary>
	public (int Health, int Energy) Vitals(string name)
	{
		int begin = Results.FindLastIndex(r => r.GetUtfString("type") == "GameBegin");
		var start = Each(Results[begin].GetSFSArray("vitals")).Single(v => v.GetUtfString("playerName") == name);
		var commands = Results.Skip(begin + 1).Select(r => r.GetUtfString("type") == "GameEnd" ? r.GetSFSObject("roundResolve") : r)
			.SelectMany(r => Each(r.GetSFSArray("commands"))).Where(c => c.GetUtfString("target") == name).ToList();
		int Sum(string cmd, string key) => commands.Where(c => c.GetUtfString("name") == cmd).Sum(c => c.GetInt(key));
		return (start.GetInt("health") - Sum("DamageCommand", "damage"),
			start.GetInt("energy") - Sum("CostCommand", "energyCost") + Sum("RechargeCommand", "energyIncrease"));
	}
}

static class BattleSteps
{
	static readonly ConditionalWeakTable<GameRun, BattleWatch> watches = new ConditionalWeakTable<GameRun, BattleWatch>();

	/// <summary>The session's watch, made on first use (before the login); a bot playing after botPlayMs.</summary>
	public static BattleWatch Watch(this GameRun game, int botPlayMs = 100)
	{
		return watches.GetValue(game, g => new BattleWatch(g, botPlayMs));
	}

	/// <summary>The player's Green Socks grenade (slot 4) hits for 500: one play ends a game, with its Poison.</summary>
	public static GameRun ArmTheGrenade(this GameRun game)
	{
		game.OnServer(p =>
		{
			var socks = p.Items.Find(i => i.GetInt("itemId") == 300);
			socks.PutInt("damage", 500);
			p.Build.Add(socks.GetUtfString("_id"));
			return 0;
		});
		return game;
	}

	public static GameRun Equip(this GameRun game, params int[] templateIds)
	{
		game.OnServer(p =>
		{
			foreach (var item in templateIds.Select(id => game.GameServer.NewItem(id)))
			{
				p.Items.Add(item);
				p.Build.Add(item.GetUtfString("_id"));
			}
			return 0;
		});
		return game;
	}

	/// <summary>Up to 40 s of game time, 2 s of wall clock at full pace (the bot answers an emote 1 s later).</summary>
	public static void Await(this GameRun game, Func<bool> condition, string failure)
	{
		Assert.True(game.Until(condition, 40f), failure);
	}

	public static bool InBattle(this GameRun game)
	{
		return Application.loadedLevelName == "BattleScene" && game.Shown("Slot1");
	}

	public static void ToPlay2(this GameRun game)
	{
		game.Tap("PlayButton");
		game.Tap("PlayButton");
		Assert.Equal(MainSceneState.Play2, game.Screen());
	}

	/// <summary>Play2, search, until the battle's slots are filled.</summary>
	public static RoundResolver EnterPvpBattle(this GameRun game)
	{
		game.ToPlay2();
		game.Tap("SearchButton");
		game.Await(game.InBattle, "no PvP battle");
		return game.Get<RoundResolver>();
	}

	/// <summary>Runs action, then waits for the end of a round's animations.</summary>
	public static void Round(this GameRun game, Action action)
	{
		bool ended = false;
		game.Get<RoundResolver>().OnRoundResolvedAnims += (item, over) => ended = true;
		action();
		game.Await(() => ended, "round not resolved");
	}

	public static void PlayRound(this GameRun game, string slot)
	{
		game.Round(() => game.Type("drag " + slot + " BattleField"));
	}

	/// <summary>A round result pushed to the game room as the server sends one.</summary>
	public static void PushRound(this GameRun game, int ownIndex, int oppIndex, params ISFSObject[] commands)
	{
		var plays = SFSArray.NewInstance();
		plays.AddSFSObject(Obj("playerName", game.Get<RoundResolver>().OwnName, "itemIndex", ownIndex));
		plays.AddSFSObject(Obj("playerName", game.Watch().OppName, "itemIndex", oppIndex));
		var list = SFSArray.NewInstance();
		Array.ForEach(commands, list.AddSFSObject);
		var result = Obj("type", "RoundResolve", "playerPlays", plays, "commands", list);
		int room = Singleton<RoomService>.Instance.FindGameRoomSelf().Id;
		game.Round(() => game.Push("game.play", Obj("roomId", room, "playresult", result)));
	}
}
