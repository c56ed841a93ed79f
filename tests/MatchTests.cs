/*
 * Plays matches end to end against the seed described below: a PvP search with cancel and confirm,
 * the Proving Grounds ladder and an arena run. Each test starts a Watch before login so every
 * client request can be counted by name. It then drives the UI with taps and with Await, which
 * takes a condition and a failure message. Results are compared across client widgets,
 * BattleHat.Settings and the server's player record read through OnServer. RewardsShown and Button
 * are small lookups shared by the ladder and arena tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Seed: 3500 scrap, rank 25, 4 encounters passed (next: Lextor, 50 health, 30 energy, 400 scrap, his portrait).
public class MatchTests
{
	[Fact]
	public void ACancelledSearchUnlocksTheMenuAndAFoundOpponentIsConfirmedIntoTheBattle()
	{
		using (var game = new GameRun())
		{
			var watch = game.Watch();
			// A one-second bot delay leaves time to cancel before an opponent is found.
			game.GameServer.BotMatchDelayMs = 1000;
			game.LoginPastTips().ToPlay2();
			var header = game.Get<MainMenuHeader>();
			game.Tap("SearchButton");
			// While searching, the header is not interactive and the blocker covers the shortcut
			// menu.
			Assert.Equal((false, true), (header.Interactive, game.Shown("ShortcutMenu/Blocker")));
			game.Tap("CancelSearchButton");
			game.Await(() => watch.Requests("match.cancel_searching").Length == 1, "the search is not cancelled");
			// Once the cancel request is sent, the header is interactive again, the blocker is
			// gone and the search panel's Openned flag is cleared.
			Assert.Equal((true, false, false), (header.Interactive, game.Shown("ShortcutMenu/Blocker"), game.Get<OppSearch>().GetComponent<Animator>().GetBool("Openned")));

			// A short delay lets the second search find its opponent quickly.
			game.GameServer.BotMatchDelayMs = 100;
			game.Tap("SearchButton");
			var play = game.Get<Play2>();
			game.Await(() => play.OppNameText.text != "", "no opponent found");
			string alias = play.OppNameText.text;
			// Finding an opponent sends no confirm yet; by the time the battle starts exactly one
			// is sent, carrying the found alias and the seeded rank 25.
			Assert.Empty(watch.Requests("match.confirm"));
			game.Await(game.InBattle, "no battle");
			var settings = BattleHat.Settings;
			Assert.Equal((1, GameType.PvP, alias, 25), (watch.Requests("match.confirm").Length, settings.GameType, settings.OppInfo.Alias, settings.OwnRank));
			Assert.Equal((alias, "Scavenger"), (game.Text("OppName"), game.Text("OwnName")));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void AfterTheOpponentCancelsTheNextOneFoundIsConfirmedOnce()
	{
		using (var game = new GameRun())
		{
			var watch = game.Watch();
			game.LoginPastTips().ToPlay2();
			var play = game.Get<Play2>();
			game.Tap("SearchButton");
			game.Await(() => play.OppNameText.text != "", "no opponent found");
			// The server pushes that the opponent withdrew, so the client needs a fresh search.
			game.Push("match.cancel_opponent", GameServer.Server.Obj());
			game.Run(0.3f);
			game.Tap("SearchButton");
			game.Await(game.InBattle, "no battle");
			// Two searches send two match.join requests, but only the second opponent is
			// confirmed.
			Assert.Equal(2, watch.Requests("match.join").Length);
			Assert.Single(watch.Requests("match.confirm"));
			game.AssertNoExceptions();
		}
	}

	static string[] RewardsShown(GameRun game)
	{
		// Lists the animator triggers starting with Show, one for each reward panel shown; the set
		// grows across the run.
		return game.Get<RewardsWidget>().GetComponent<Animator>().TriggersSet.Where(t => t.StartsWith("Show")).ToArray();
	}

	static Button Button(GameRun game, string name) => game.Find(name).GetComponent<Button>();

	[Fact]
	public void TheLadderFollowsTheServersProgressAndWinningTheNextEncounterAdvancesIt()
	{
		using (var game = new GameRun())
		{
			var watch = game.Watch();
			game.LoginPastTips().ArmTheGrenade();
			game.Tap("PlayButton");
			game.Tap("ProvingGroundsButton");
			game.Await(() => Application.loadedLevelName == "ProvingGroundsScene" && game.Text("Progress") == "4/8", "no ladder");
			// Each encounter must show exactly one of the three markers; Single throws otherwise.
			string Mark(int i) => new[] { "Passed", "Next", "Locked" }.Single(m => game.Shown("Encounter" + i + "/" + m));
			// With four encounters passed, the fifth is Next and the rest are Locked.
			Assert.Equal(new[] { "Passed", "Passed", "Passed", "Passed", "Next", "Locked", "Locked", "Locked" }, Enumerable.Range(1, 8).Select(Mark));
			var ui = game.Get<ProvingGroundsSceneUI>();
			// The next encounter shows Lextor's 400 scrap reward and a fight button that can be
			// pressed.
			Assert.Equal(("LEXTOR", "400", true, Color.gray), (ui.CharacterName.text, game.Text("ScrapQuantity"), ui.FightButton.interactable, ui.RewardsPanel.itemPanel.color));

			game.Tap("Encounter6");
			game.Run(0.5f);
			// A locked encounter hides its scrap amount and cannot be fought.
			Assert.Equal(("CAPTAIN", false, false), (ui.CharacterName.text, game.Find("ScrapQuantity").GetComponent<Text>().enabled, ui.FightButton.interactable));
			game.Tap("ItemReward");
			// Tapping the item reward opens its detailed view for template 250.
			Assert.Equal(250, game.Get<ItemDetailedViewShower>().ItemDetailedView.ItemData.ItemId);
			game.Tap("Blocker");
			game.Tap("Encounter5");
			game.Run(0.5f);
			game.Tap("FightButton");
			// The fifth encounter is sent as encounterIndex 4, so the index is zero-based.
			Assert.Equal(new[] { "{encounterIndex:4}" }, watch.Requests("proving_grounds.fight_encounter"));
			game.Await(game.InBattle, "no battle");
			var settings = BattleHat.Settings;
			Assert.Equal((GameType.PG, "Lextor", Character.lextor), (settings.GameType, settings.OppInfo.Alias, settings.OppInfo.Portrait));
			Assert.Equal(("the pit", "Lextor"), (game.Get<BattleHat>().Title.text, game.Text("OppName")));
			var opp = game.Get<RoundResolver>().OppHeroWidget;
			// Lextor's seeded 50 health and 30 energy reach the opponent widget.
			Assert.Equal((50, 30), (opp.GetHealth(), opp.GetEnergy()));

			game.PlayRound("Slot4");
			game.Await(() => game.Shown("VictoryMessage"), "no victory");
			// The win raises EncountersPassed on the server from 4 to 5 before the reward screens
			// run.
			Assert.Equal(5, game.OnServer(p => p.EncountersPassed));
			game.Tap("ScreenBlocker");
			game.Await(() => game.Shown("ScrapScreen"), "no scrap screen");
			game.Tap("ScrapOkButton");
			game.Await(() => RewardsShown(game).Length == 1, "no reward");
			game.Tap("RewardsBackground");
			game.Await(() => RewardsShown(game).Length == 2, "one reward");
			// The two rewards are sorted before comparing, so their order is not tested.
			Assert.Equal(new[] { "ShowPortraitReward", "ShowScrapReward" }, RewardsShown(game).OrderBy(t => t));
			game.Tap("RewardsBackground");
			game.Await(() => Application.loadedLevelName == "MainScene" && game.Screen() == MainSceneState.Play1, "not back on Play1");
			// The client's ladder service, the server's scrap and the server's portrait list all
			// reflect the win.
			Assert.Equal((5, 3950, true), (Singleton<ProvingGroundsService>.Instance.EncountersPassed.Value, game.OnServer(p => p.Scrap), game.OnServer(p => p.UnlockedPortraits.Contains("lextor"))));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void TheArenaTakesItsPriceAWonSeriesCountsAForfeitEndsTheRunAndItsRewardIsClaimed()
	{
		using (var game = new GameRun())
		{
			var watch = game.Watch();
			game.LoginPastTips().ArmTheGrenade().ToPlay2();
			game.Tap("ArenaButton");
			// Entering first asks to confirm the 100 scrap fee.
			Assert.Contains("Arena costs 100 scraps", game.PopupText());
			game.Tap("Popup/OkButton");
			// Started (the intro skipped) and the server's arena info in.
			game.Await(() => Application.loadedLevelName == "ArenaScene" && game.Get<ArenaScript>().GetComponent<Animator>().GetBool("SkipIntroAnim")
				&& Button(game, "SearchArenaButton").interactable, "no arena");
			// The fee takes the server's scrap from 3500 to 3400 and marks the player as in the
			// arena.
			Assert.Equal((3400, true), game.OnServer(p => (p.Scrap, p.InArena)));

			game.Tap("SearchArenaButton");
			game.Await(game.InBattle, "no arena battle");
			Assert.Equal(("arena", GameType.Arena), (game.Get<BattleHat>().Title.text, BattleHat.Settings.GameType));
			game.PlayRound("Slot4");
			// One win of three: no end screen, the next game comes by itself.
			game.Await(() => game.InBattle() && BattleHat.Settings.GameResults.Length == 1, "no second game");
			Assert.False(game.Shown("ScreenBlocker"));
			game.PlayRound("Slot4");
			game.Await(() => game.Shown("ScreenBlocker"), "no end screen");
			// The replay button is disabled after an arena game.
			Assert.True(game.Get<ReplayButton>().Disable);
			game.Tap("ScreenBlocker");
			game.Await(() => game.Shown("ScrapOkButton"), "no scrap screen");
			game.Tap("ScrapOkButton");
			// The won series shows as 1 of 12 wins and earns the bronze tier label, with one win
			// and no losses on the server.
			game.Await(() => Application.loadedLevelName == "ArenaScene" && game.Text("Wins") == "<size=40>1</size>/12", "the win is not shown");
			Assert.Equal((true, 1, 0), (game.Shown("Pouch/label_tierBronze"), game.OnServer(p => p.ArenaWins), game.OnServer(p => p.ArenaLoses)));

			// Forfeiting ends the run: search is disabled and all three defeat lights are on,
			// leaving only the claim.
			game.Tap("ForfeitButton");
			game.Tap("Popup/OkButton");
			var claim = Button(game, "ClaimRewardsButton");
			game.Await(() => claim.enabled, "no rewards to claim");
			Assert.False(Button(game, "SearchArenaButton").interactable);
			Assert.All(new[] { 1, 2, 3 }, i => Assert.True(game.Find("Defeat" + i + "/defLight_on").GetComponent<Image>().color.a > 0));
			game.Tap("ClaimRewardsButton");
			game.Await(() => game.Shown("RewardsBackground"), "no reward shown");
			// The claimed reward is 150 scrap, and the player is no longer in the arena.
			Assert.Equal("150", game.Text("ScrapReward/details"));
			game.Tap("RewardsBackground");
			game.Await(() => Application.loadedLevelName == "MainScene" && game.Screen() == MainSceneState.Play2, "not back on Play2");
			Assert.Equal((3650, false), game.OnServer(p => (p.Scrap, p.InArena)));

			// With 2999 scrap, the client refuses entry with Insufficient Scrap. The server's
			// scrap and arena flag stay unchanged, and arena.enter_arena has still been sent only
			// once.
			game.SetScrap(2999);
			game.Tap("ArenaButton");
			Assert.Contains("Insufficient Scrap", game.PopupText());
			game.Run(0.5f);
			Assert.Equal((2999, false), game.OnServer(p => (p.Scrap, p.InArena)));
			Assert.Single(watch.Requests("arena.enter_arena"));
			game.AssertNoExceptions();
		}
	}
}
