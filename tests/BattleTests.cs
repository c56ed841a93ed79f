/*
 * Runs the client against the test game server through whole battles. One test plays a PvP series
 * with emotes, history and a replay, then collects the rewards. Others cover the timeout that
 * sends a skip, drops refused while a round still animates, and the offline tutorial against the
 * goat. Each test drives the UI with taps, typed drags and PlayRound, compares the widgets with
 * the watched server traffic, and ends by checking that no exceptions were logged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Seed build: knife (Slot1, cost 20), shield (Slot2), battery (Slot3); PvP sides start at 100 health, 50 energy.
public class BattleTests
{
	/// <summary>
	/// Collects the texts of the emote balloons under the named side, found by the BalloonText
	/// object name.
	/// </summary>
	static string[] Balloons(GameRun game, string side)
	{
		return game.Find(side).GetComponentsInChildren<Text>().Where(t => t.name == "BalloonText").Select(t => t.text).ToArray();
	}

	[Fact]
	public void APvpGameIsPlayedToTheEndScreenReplayedAndTheSeriesLeft()
	{
		using (var game = new GameRun())
		{
			var watch = game.Watch();
			game.LoginPastTips().ArmTheGrenade();
			var resolver = game.EnterPvpBattle();
			var hat = game.Get<BattleHat>();
			Assert.Equal(("multiplayer", "25", BattleHat.Settings.OppInfo.Alias), (hat.Title.text, hat.OwnRank.text, hat.OppAlias.text));
			game.Await(() => !hat.BaseAnimator.GetBool("Shown"), "the overlay stays");

			game.Tap("EmotesButton");
			game.Run(0.5f);
			game.Tap("HelloButton");
			game.Await(() => Balloons(game, "OwnSide").Contains("Wassup?"), "no own balloon");
			Assert.Equal(new[] { "{name:\"HelloButton\"}" }, watch.Requests("emote.send"));

			var own = resolver.OwnHeroWidget;
			var bar = own.EnergyBar.transform.ToRect();
			float startWidth = bar.sizeDelta.x;
			// Slot4 goes out as item index 3, because game.play indices count from 0.
			game.PlayRound("Slot4");
			Assert.Equal(new[] { "{itemIndex:3}" }, watch.Requests("game.play"));
			game.Await(() => game.Shown("VictoryMessage"), "no victory");
			var (health, energy) = watch.Vitals(resolver.OwnName);
			// Own energy falls from the starting 50 to 30, and the bar shrinks in proportion: a
			// start width of 200 would become 200 * 30 / 50 = 120, checked to two decimal places.
			Assert.Equal(30, energy);
			Assert.Equal((health, energy), (own.GetHealth(), own.GetEnergy()));
			game.Await(() => own.EnergyLabel.text == "30", "the energy label counts to " + own.EnergyLabel.text);
			Assert.Equal(startWidth * 30 / 50, bar.sizeDelta.x, 2);
			Assert.False(own.EnergyBar.ChangePanel.GetComponent<Image>().enabled);
			Assert.Equal((0, watch.Vitals(watch.OppName).Energy), (resolver.OppHeroWidget.GetHealth(), resolver.OppHeroWidget.GetEnergy()));
			var effect = resolver.OppHeroWidget.StatusEffectWidget.GetComponentsInChildren<StatusEffectSprite>().Single();
			Assert.Equal(("Poison", "3"), (effect.SpriteEffectName, effect.DurationText.text));
			Assert.True(resolver.OppHeroWidget.Poisoned);

			game.Tap("HistoryButton");
			var history = game.Get<History>();
			// The opponent's item comes from its play in the last round result (the second entry
			// of playerPlays), followed to that index in opponentBuild.
			var oppPlay = watch.Results.Last().GetSFSObject("roundResolve").GetSFSArray("playerPlays").GetSFSObject(1).GetInt("itemIndex");
			var oppItem = ((ISFSArray)watch.OppInfo["opponentBuild"]).GetSFSObject(oppPlay).GetInt("itemId");
			Assert.Equal((300, oppItem), (history.OwnItem.ItemData.ItemId, history.OpponentItem.ItemData.ItemId));
			Assert.True(game.Shown("HistoryPanel"));
			game.Tap("HistoryOkButton");
			Assert.False(game.Shown("HistoryPanel"));
			// Once the history closes, exactly one bot balloon is awaited on the opponent side.
			game.Await(() => Balloons(game, "OppSide").Length == 1, "the bot's emote is not shown");

			game.Tap("ReplayButton");
			game.Await(() => game.Shown("OppRoundResult"), "no round message");
			Assert.Equal(("ROUND WON", "ROUND LOST"), (game.Text("OwnRoundResult/Message"), game.Text("OppRoundResult/Message")));
			// Replay starts the series' second game once one game result is recorded, and the own
			// win count shows 1.
			game.Await(() => game.InBattle() && BattleHat.Settings.GameResults.Length == 1, "no second game");
			Assert.Equal("1", game.Text("OwnWins"));
			game.PlayRound("Slot4");
			// A second win ends the series, so the replay button must be disabled.
			game.Await(() => game.Shown("VictoryMessage") && game.Get<ReplayButton>().Disable, "the won series still offers a replay");
			game.Tap("ScreenBlocker");
			var meter = game.Get<Awesometer>();
			game.Await(() => meter.GainStar.activeSelf && !meter.LoseStar.activeSelf, "no star gained on the rank meter");
			game.Tap("ScreenBlocker");
			game.Await(() => game.Shown("ScrapScreen"), "no scrap screen");
			Assert.Equal("50", game.Text("ScrapScreen/ScrapReward"));
			game.Tap("ScrapOkButton");
			game.Await(() => Application.loadedLevelName == "MainScene" && game.Screen() == MainSceneState.Play2, "not back on Play2");
			// After the scrap screen, the server holds 3600 scrap and 3 rank stars, and the room
			// was quit once with roomId 1.
			Assert.Equal((3600, 3), game.OnServer(p => (p.Scrap, p.RankStars)));
			Assert.Equal(new[] { "{roomId:1}" }, watch.Requests("game.quit"));
			// The Server singleton's private receivers list is read by reflection to show that the
			// emotes widget is no longer registered after the battle.
			var receivers = (List<ICommandReceiver>)typeof(Server).GetField("receivers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Singleton<Server>.Instance);
			Assert.DoesNotContain(receivers, r => r is EmotesWidget);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void InPvpTwentySecondsWithoutAPlaySendTheSkipAndTheRoundResolvesWithoutOwnItem()
	{
		using (var game = new GameRun())
		{
			var watch = game.Watch();
			var resolver = game.LoginPastTips().EnterPvpBattle();
			game.Await(() => game.Shown("TimerFrame"), "no countdown");
			// When the frame first shows, its counter is already within the last five.
			Assert.Contains(game.Text("TimerFrame/Counter"), new[] { "5", "4", "3", "2", "1" });
			Assert.Empty(watch.Requests("game.play"));
			// game.Round runs the round while awaiting the single automatic skip request.
			game.Round(() => game.Await(() => watch.Requests("game.play").Length == 1, "no skip"));
			Assert.Equal(new[] { "{itemIndex:-100}" }, watch.Requests("game.play"));
			Assert.False(game.Shown("TimerFrame"));
			// The server's round result lists the own side first, with -100 as its item index.
			var play = watch.Results.Last().GetSFSArray("playerPlays").GetSFSObject(0);
			Assert.Equal((resolver.OwnName, -100), (play.GetUtfString("playerName"), play.GetInt("itemIndex")));
			Assert.Null(game.Get<BattleField>().OwnLastItemPlayed);
			Assert.Equal(watch.Vitals(resolver.OwnName), (resolver.OwnHeroWidget.GetHealth(), resolver.OwnHeroWidget.GetEnergy()));
			Assert.Equal(watch.Vitals(watch.OppName), (resolver.OppHeroWidget.GetHealth(), resolver.OppHeroWidget.GetEnergy()));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void ADropWhileTheRoundStillAnimatesIsRefusedAndTheOwnEnergyStaysTheServers()
	{
		using (var game = new GameRun())
		{
			var watch = game.Watch();
			game.LoginPastTips().OnServer(p =>
			{
				// The knife's cost becomes 40, so one play leaves 10 of the 50 energy. OnServer
				// wants a result, hence the dummy 0.
				p.Items.Find(i => i.GetInt("itemId") == 1).PutInt("cost", 40);
				return 0;
			});
			var resolver = game.EnterPvpBattle();
			game.Await(() => !game.Get<BattleHat>().BaseAnimator.GetBool("Shown"), "the overlay stays");
			var field = game.Get<BattleField>();
			bool ended = false;
			resolver.OnRoundResolvedAnims += (item, over) => ended = true;
			game.Type("drag Slot1 BattleField");
			// The server result is in and the field's play animation is over, but
			// OnRoundResolvedAnims has not fired, so the round still counts as animating.
			game.Await(() => watch.Results.Count > 1 && !field.OwnItem.PlayInProgress, "the field's round animation did not end");
			Assert.False(ended, "the round's commands had ended");
			// The knife again, unaffordable at 10 energy left; then the battery, which costs nothing.
			Driver.Execute("drag Slot1 BattleField", System.IO.TextWriter.Null);
			Driver.Execute("drag Slot3 BattleField", System.IO.TextWriter.Null);
			Assert.False(ended, "the round's commands had ended before the drops");
			game.Await(() => ended, "round not resolved");
			game.Run(1f);
			Assert.Equal(new[] { "{itemIndex:0}" }, watch.Requests("game.play"));
			Assert.Equal(watch.Vitals(resolver.OwnName).Energy, resolver.OwnHeroWidget.GetEnergy());
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void TheTutorialAfterTheMovieIsPlayedOfflineAgainstTheGoatToItsEndRefusingAMisplacedAndAnUnaffordablePlay()
	{
		using (var game = new GameRun())
		{
			Engine.LoadScene(Scenes.BootScene);
			game.Await(() => Application.loadedLevelName == "MovieScene", "no movie");
			game.Await(() => game.InBattle() && game.Shown("TipWelcome"), "no tutorial battle");
			Assert.Equal((GameType.Tutorial, "the goat"), (BattleHat.Settings.GameType, game.Text("OppName")));
			var slots = game.Get<BattleBuildWidget>().Slots;
			var resolver = game.Get<RoundResolver>();
			var (own, opp) = (resolver.OwnHeroWidget, resolver.OppHeroWidget);
			// Only the knife starts usable in the tutorial; the shield and battery slots are
			// disabled.
			Assert.Equal(new[] { false, true, true }, slots.Take(3).Select(s => s.Disabled));
			game.Tap("TipWelcome");
			game.Await(() => game.Shown("TipPlayKnife"), "no knife tip");

			int rounds = 0;
			resolver.OnRoundResolvedAnims += (item, over) => rounds++;
			// A drop on the history button is no play: no round resolves and energy stays at the
			// starting 45.
			game.Type("drag Slot1 HistoryButton");
			game.Run(1f);
			Assert.Equal((0, 45), (rounds, own.GetEnergy()));
			Assert.Equal(1f, game.Find("TipPlayKnife").GetComponent<CanvasGroup>().alpha);
			game.PlayRound("Slot1");
			// The knife takes energy from 45 to 25, a cost of 20, and leaves the goat at 20
			// health.
			Assert.Equal((20, 25), (opp.GetHealth(), own.GetEnergy()));
			game.PlayRound("Slot2");
			game.PlayRound("Slot3");
			game.Await(() => game.Shown("TipItemDescription"), "no item tip");
			game.Run(0.5f);
			game.Tap("Slot1");
			game.Await(() => game.Shown("TipDismissDescription"), "no card tip");
			game.Run(0.5f);
			game.Tap("Blocker");
			game.Await(() => !game.Shown("TipDismissDescription"), "the card tip stays");
			// After the shield and battery rounds, another knife leaves 10 energy, below its cost
			// of 20, so the slot shows NotEnoughEnergyImage and the next drag is refused.
			game.PlayRound("Slot1");
			Assert.Equal(10, own.GetEnergy());
			Assert.True(game.Shown("Slot1/NotEnoughEnergyImage"));
			int played = rounds;
			game.Type("drag Slot1 BattleField");
			game.Run(1f);
			Assert.Equal((played, 10), (rounds, own.GetEnergy()));

			// Up to 15 rounds: the knife while it is affordable, otherwise the battery, until the
			// goat's health reaches 0.
			for (int i = 0; i < 15 && opp.GetHealth() > 0; i++)
			{
				game.PlayRound(slots[0].NotEnoughEnergy ? "Slot3" : "Slot1");
			}
			game.Await(() => game.Shown("VictoryMessage"), "no victory");
			game.Tap("ScreenBlocker");
			game.Await(() => Application.loadedLevelName == "MainScene", "not back in MainScene");
			game.AssertNoExceptions();
		}
	}
}
