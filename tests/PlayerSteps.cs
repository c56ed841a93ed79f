using System;
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Steps shared by the menu, inventory and shop tests (an addition to GameRun, kept apart from it).</summary>
static class PlayerSteps
{
	/// <summary>The one-time tips that would steer the main menu or cover a screen, marked seen; then the guest login.</summary>
	public static GameRun LoginPastTips(this GameRun game)
	{
		foreach (var key in new[] { "buy_first_bag_tip", "buy_first_item_box", "character_screen_tip", "item_more_info_tip", "item_equip_tip", "play_captain_tip", "enter_inventory_tip", "equip_pistol_tip" })
		{
			PlayerPrefs.SetInt(key, 1);
		}
		game.LoginAsGuest();
		Assert.True(game.Until(() => Singleton<EconomyService>.Instance.Scrap.IsReady && Singleton<EconomyService>.Instance.NextBuildSlotPrice.IsReady));
		return game;
	}

	/// <summary>Reads (or changes) the logged-in player's state on the server, under its lock.</summary>
	public static T OnServer<T>(this GameRun game, Func<GameServer.Player, T> read)
	{
		T value = default(T);
		game.GameServer.Invoke(() => value = read(Session(game).Player));
		return value;
	}

	/// <summary>Sets the player's scrap on the server and tells the client, as the server does after a change.</summary>
	public static void SetScrap(this GameRun game, int scrap)
	{
		game.GameServer.Invoke(() =>
		{
			var session = Session(game);
			session.Player.Scrap = scrap;
			game.GameServer.SendScrap(session);
		});
		game.Run(0.3f);
	}

	/// <summary>A push from the server to this client, as its handlers send one.</summary>
	public static void Push(this GameRun game, string cmd, ISFSObject args)
	{
		game.GameServer.Invoke(() => game.GameServer.Send(Session(game), cmd, args));
	}

	/// <summary>NewInventory's row of the item of this template (not a compare copy).</summary>
	public static InventoryItem Row(int templateId)
	{
		return UnityEngine.Object.FindObjectOfType<NewInventory>().GetComponentsInChildren<InventoryItem>(true).Single(i => i.ItemData.ItemId == templateId && !i.IsCompared);
	}

	/// <summary>Taps a child (e.g. "ScrollContent/EquipButton") of a component's object.</summary>
	public static void TapChild(this GameRun game, Component owner, string child)
	{
		Assert.True(Engine.Tap(owner.transform.Find(child).gameObject), child + " took no tap");
		game.Run(0.2f);
	}

	static GameServer.Session Session(GameRun game)
	{
		return game.GameServer.FindSession(Singleton<Server>.Instance.SmartFox.MySelf.Name);
	}
}
