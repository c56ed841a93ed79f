using System;
using System.Collections;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using SystemScripts.Items;
using UnityEngine;

/// <summary>
/// BattleScene's battle controller: takes the opponent's info, gets the play results of its room
/// from BattleCommandsParser, sends the player's plays through Sender and drives the battle
/// widgets for each result.
/// </summary>
public class RoundResolver : MonoBehaviour, ICommandReceiver, IRoundResolveReceiver
{
	public BattleBuildWidget BuildWidget;
	public BattleField BattleField;
	public CommandAnimator CommandAnimator;
	public HeroWidget OwnHeroWidget;
	public HeroWidget OppHeroWidget;
	public EmotesWidget EmotesWidget;
	public EndScreenScript EndScreen;
	public NameAndPortraits NameAndPortraits;
	public BattleHat BattleHat;

	/// <summary>
	/// Raised when the player drops an item on the field, before the play is sent.
	/// </summary>
	public event Action OnPlayerPlayed;
	/// <summary>
	/// Raised when a round's animations end, with the opponent's item (null if none) and whether
	/// the game ended with that round.
	/// </summary>
	public event Action<IItemData, bool> OnRoundResolvedAnims;

	/// <summary>
	/// Where plays go; the tutorial replaces it to answer plays locally.
	/// </summary>
	public IRRSender Sender { get; set; } = new ServerSender();

	/// <summary>
	/// The player's name in the battle commands. Left null, it is read from the GameBegin vitals.
	/// </summary>
	public string OwnName { get; set; }

	/// <summary>
	/// Left null, it is the build the server pushed with inventory.get_current_battle_build.
	/// </summary>
	public IItemData[] OwnBuild { get; set; }

	private string oppName;
	private IItemData[] oppBuild;
	private bool battleBegun;
	/// <summary>
	/// Energy taken for the own play, given back if the server refuses it.
	/// </summary>
	private int pendingCost;
	/// <summary>
	/// From a round result until its animations end. The own field frame takes drops again once
	/// its part is shown, but the next round (and the turn timer's) begins only with
	/// OnRoundResolvedAnims, so a drop before that is refused.
	/// </summary>
	private bool roundAnimating;

	void Start()
	{
		Singleton<Server>.Instance.Subscribe(this);
		BattleField.ItemPlayed += OnItemPlayed;
	}

	void OnDestroy()
	{
		Singleton<Server>.Instance.Unsubscribe(this);
		Singleton<BattleCommandsParser>.Instance.Unsubscribe(this);
		BattleField.ItemPlayed -= OnItemPlayed;
		Singleton<BulletsService>.Instance.CleanUp();
	}

	public bool Receive(Command command)
	{
		var cmd = command as ExtensionCommand;
		if (cmd == null)
		{
			return false;
		}

		if (cmd.Cmd == Requests.OppInfo)
		{
			oppName = (string)cmd.Params["opponentName"];
			oppBuild = ReadBuild(cmd.Params["opponentBuild"]);

			EmotesWidget.SetOwnCharName(Singleton<PortraitsService>.Instance.GetOwnPortrait().ToString());
			EmotesWidget.SetOppCharName((string)cmd.Params["opponentPortait"]);
			NameAndPortraits.Receive(cmd);

			// Results for this room are taken only once the opponent is known; one already stored
			// is pushed at once.
			Singleton<BattleCommandsParser>.Instance.Subscribe(this);
			return true;
		}

		if (cmd.Cmd == Requests.GameOppPlay)
		{
			BattleField.ShowOpponentHasPlayed();
			return true;
		}

		return false;
	}

	/// <summary>
	/// The tutorial passes the build as items; the server sends it as an array of item records.
	/// </summary>
	private static IItemData[] ReadBuild(object build)
	{
		var items = build as IItemData[];
		if (items != null)
		{
			return items;
		}
		return Singleton<ItemsService>.Instance.GenerateItemDataFromSFSArray((SFSArray)build).ToArray();
	}

	public int InWhatRoom()
	{
		Room room = Singleton<RoomService>.Instance.FindGameRoomSelf();
		return room != null ? room.Id : -1;
	}

	public void OnBattleBegin(GameBegin battleBegin)
	{
		foreach (var vital in battleBegin.StartVitals)
		{
			bool isOpp = vital.playerName == oppName;
			if (!isOpp && OwnName == null)
			{
				OwnName = vital.playerName;
			}
			HeroWidget hero = isOpp ? OppHeroWidget : OwnHeroWidget;
			hero.SetStartingHealth(vital.health);
			hero.SetStartingEnergy(vital.energy);
		}

		if (OwnBuild == null)
		{
			OwnBuild = Singleton<ItemsService>.Instance.CurrentBattleBuild;
		}

		CommandAnimator.SetNames(OwnName, oppName);

		// Cleared first, since a replay in the same session brings the same item objects again.
		var bullets = Singleton<BulletsService>.Instance;
		bullets.CleanUp();
		bullets.SetBuild(OwnName, OwnBuild);
		bullets.SetBuild(oppName, oppBuild);

		BuildWidget.InitSlots(OwnBuild);
		ShowSlotStats();
		BuildWidget.UpdateItemsStats(OwnHeroWidget.GetEnergy(), OppHeroWidget.GetEnergy());

		if (BattleHat.Settings != null)
		{
			StartCoroutine(BattleHat.StartBattle());
		}

		battleBegun = true;
	}

	public void OnRoundResolve(RoundResolve roundResolve)
	{
		// A result left from the previous game in this room is ignored.
		if (!battleBegun)
		{
			return;
		}
		StartCoroutine(AnimateRound(roundResolve, false));
	}

	public void OnBattleEnd(GameEnd battleEnd)
	{
		if (!battleBegun)
		{
			return;
		}
		battleBegun = false;
		StartCoroutine(EndBattle(battleEnd));
	}

	public void OnPlaySuccess()
	{
		pendingCost = 0;
		BattleField.ConfirmItemPlayed();
	}

	public void OnPlayFailure()
	{
		OwnHeroWidget.SetEnergy(OwnHeroWidget.GetEnergy() + pendingCost);
		pendingCost = 0;
		BuildWidget.UpdateItemsStats(OwnHeroWidget.GetEnergy(), OppHeroWidget.GetEnergy());
		BattleField.CantPlayOwn();
	}

	/// <summary>
	/// The own cost is taken here, when the item is dropped; CommandAnimator takes only the
	/// opponent's. The energy bar stops at 0, so only what it took is given back on a refusal.
	/// </summary>
	private void OnItemPlayed(IItemData item)
	{
		if (roundAnimating)
		{
			BattleField.CantPlayOwn();
			return;
		}
		int energy = OwnHeroWidget.GetEnergy();
		OwnHeroWidget.SetEnergy(energy - BuildWidget.GetCostOfItem(item));
		pendingCost = energy - OwnHeroWidget.GetEnergy();
		BuildWidget.UpdateItemsStats(OwnHeroWidget.GetEnergy(), OppHeroWidget.GetEnergy());

		if (OnPlayerPlayed != null)
		{
			OnPlayerPlayed();
		}

		var cmd = new ExtensionCommand(Requests.Play);
		cmd.Params.Add("itemIndex", Array.IndexOf(OwnBuild, item));
		Sender.Send(cmd);
	}

	private IEnumerator AnimateRound(RoundResolve roundResolve, bool gameEnded)
	{
		roundAnimating = true;
		IItemData ownItem = null;
		IItemData oppItem = null;
		foreach (var play in roundResolve.PlayerPlays)
		{
			if (play.player == OwnName)
			{
				ownItem = ItemAt(OwnBuild, play.itemIndex);
			}
			else if (play.player == oppName)
			{
				oppItem = ItemAt(oppBuild, play.itemIndex);
			}
		}

		CommandAnimator.SetCommands(roundResolve.BattleCommands);
		CommandAnimator.Play(OwnName, ownItem != null ? ownItem.ItemId : -1);
		CommandAnimator.Play(oppName, oppItem != null ? oppItem.ItemId : -1);

		// Tick follows ItemPlayed, so the item just played keeps its full cooldown this round.
		BuildWidget.ItemPlayed(ownItem);
		BuildWidget.Tick();

		yield return StartCoroutine(BattleField.Animate(ownItem, oppItem));
		yield return StartCoroutine(CommandAnimator.Animate());

		if (OnRoundResolvedAnims != null)
		{
			OnRoundResolvedAnims(oppItem, gameEnded);
		}

		// After the listeners: the status effects tick down with this event, and a Disable that
		// wears off enables every slot again, so the slots' own blocks (uses run out, energy) are
		// set after it.
		BuildWidget.UpdateItemsStats(OwnHeroWidget.GetEnergy(), OppHeroWidget.GetEnergy());
		roundAnimating = false;
	}

	/// <summary>
	/// Nothing else fills a slot's stat icons, and the slot reads its cost (ItemCost, the energy
	/// check) back from them: each shows the item's base value and is hidden when the item has
	/// none. UpdateItemsStats then sets the bullets and the energy-linked damage.
	/// </summary>
	private void ShowSlotStats()
	{
		foreach (var slot in BuildWidget.Slots)
		{
			if (!slot.gameObject.activeSelf)
			{
				break;
			}
			var item = slot.ItemData;
			ShowStat(slot.Cost, item.Cost, item.Cost > 0);
			ShowStat(slot.Damage, item.Damage, item.Damage > 0 || item.DamagePercentOppEnergy > 0);
			ShowStat(slot.Recharge, item.Recharge, item.Recharge > 0);
			ShowStat(slot.Bullets, 0, item.Bullets > 0 || item.Uses > 0);
		}
	}

	private static void ShowStat(Stat stat, int value, bool shown)
	{
		stat.SetStat(value);
		stat.gameObject.SetActive(shown);
	}

	/// <summary>
	/// A negative index (no play, or RoundResolve.UNABLE_TO_PLAY) gives no item.
	/// </summary>
	private static IItemData ItemAt(IItemData[] build, int index)
	{
		return index >= 0 && index < build.Length ? build[index] : null;
	}

	private IEnumerator EndBattle(GameEnd battleEnd)
	{
		if (battleEnd.RoundResolve != null)
		{
			yield return StartCoroutine(AnimateRound(battleEnd.RoundResolve, true));
		}

		if (battleEnd.Result == "Draw" || string.IsNullOrEmpty(battleEnd.PlayerWon))
		{
			EndScreen.GameResult = GameResult.Draw;
		}
		else
		{
			EndScreen.GameResult = battleEnd.PlayerWon == OwnName ? GameResult.Victory : GameResult.Defeat;
		}

		yield return StartCoroutine(EndScreen.Show());
	}

	private class ServerSender : IRRSender
	{
		public void Send(Command cmd)
		{
			Singleton<Server>.Instance.Send(cmd);
		}
	}
}
