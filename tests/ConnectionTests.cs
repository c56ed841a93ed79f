/*
 * Starts and stops the test game server under a running client to check the failure paths: the
 * connect failure and disconnect popups with their retry, the thirty second pause limit, the bad
 * connection indicator, and the Game Center, guest and social logins. Login identities come from
 * environment variables that GameRunSteps.Env sets for the block. GameRun.Online tells whether the
 * client is logged in.
 */
using ConnectionHandling;
using UnityEngine;
using Xunit;

public class ConnectionTests
{
	[Fact]
	public void ServerDownGivesTheConnectFailurePopupWhoseRetryConnectsOnceItIsUp()
	{
		using (var game = new GameRun(serverUp: false))
		{
			game.TutorialSeen();
			game.Load("MainScene");
			game.Tap("GuestLoginButton");
			Assert.True(game.Until(() => game.PopupText()?.Contains("could not connect to server") == true), "no failure popup");
			Assert.False(GameRun.Online);
			// The server comes up only after the popup, so the OK button's retry is what connects.
			game.GameServer.Start(game.Port);
			game.Tap("OkButton");
			Assert.True(game.Until(() => GameRun.Online), "the retry did not connect");
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void ServerStoppingGivesTheDisconnectedPopupWhoseRetryGoesBackToTheIntroOnline()
	{
		using (var game = new GameRun().ShopTipsSeen().LoginAsGuest())
		{
			game.Tap("InventoryButton");
			game.Tap("InventoryBuilding");
			Assert.True(game.Until(() => Application.loadedLevelName == "NewInventoryScene", 3f), "no inventory scene");
			game.GameServer.Stop();
			// Up to 200f is allowed for the lost connection to be noticed.
			Assert.True(game.Until(() => game.PopupText()?.Contains("Disconnected from server") == true, 200f), "no disconnected popup");
			Assert.False(GameRun.Online);
			game.GameServer.Start(game.Port);
			game.Tap("OkButton");
			// The retry reloads MainScene on its Intro screen rather than returning to the
			// inventory.
			Assert.True(game.Until(() => Application.loadedLevelName == "MainScene" && GameRun.Online), "not back online in MainScene");
			Assert.Equal(MainSceneState.Intro, game.Screen());
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void APauseOfMoreThanThirtySecondsDisconnectsAShortOneDoesNotAndTheRetryLoadsTheInventoryAndLadderAgain()
	{
		using (var game = new GameRun().LoginAsGuest())
		{
			game.OnServer(p =>
			{
				// An item with template id 999 is added on the server, so the reload after the
				// retry meets an item with no template.
				var unknown = game.GameServer.NewItem(1);
				unknown.PutInt("itemId", 999);
				p.Items.Add(unknown);
				return 0;
			});
			// A 5 second pause stays under the 30 second limit; a 31 second one goes over it.
			game.Type("pause 5");
			game.Run(1f);
			Assert.True(GameRun.Online);
			Assert.Null(game.PopupText());
			game.Type("pause 31");
			Assert.True(game.Until(() => game.PopupText()?.Contains("Disconnected from server") == true), "no disconnected popup");
			Assert.False(GameRun.Online);

			game.Tap("OkButton");
			Assert.True(game.Until(() => GameRun.Online), "not online again");
			game.Run(2f);
			// The item without a template is skipped; the ladder is replaced, not added to.
			Assert.Equal(5, Singleton<ItemsService>.Instance.OwnItems.Count);
			Assert.Equal(8, Singleton<ProvingGroundsService>.Instance.GetEncounters().Count);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void AServerGoneAwayShowsTheBadConnectionIndicatorUntilItIsBackOrTheReconnectionTimeRunsOut()
	{
		using (var game = new GameRun().LoginAsGuest())
		{
			game.GameServer.Stop();
			Assert.True(game.Until(() => Engine.FindByPath("Canvas/ConnectionIndicator(Clone)") != null, 3f), "no indicator");
			var indicator = game.Find("Canvas/ConnectionIndicator(Clone)").transform.ToRect();
			game.Run(0.5f);
			// A y of 0 means the indicator is in view; the positive y checked after the reconnect,
			// and again with the popup, means it has moved away.
			Assert.Equal(0f, indicator.anchoredPosition.y);
			Assert.False(GameRun.Online);
			game.GameServer.Start(game.Port);
			Assert.True(game.Until(() => GameRun.Online), "not logged in again after the resume");
			game.Run(0.5f);
			Assert.True(indicator.anchoredPosition.y > 0f, "the indicator stayed");
			Assert.Null(game.PopupText());
			// This second stop outlasts the reconnection time and ends in the popup.
			game.GameServer.Stop();
			Assert.True(game.Until(() => game.PopupText()?.Contains("Disconnected from server") == true, 200f), "no disconnected popup");
			Assert.True(indicator.anchoredPosition.y > 0f, "the indicator stayed with the popup");
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void GameCenterLogsInAsItsPlayerAndAgainByItselfInTheNextSession()
	{
		using (GameRunSteps.Env(("GAMECENTER_PLAYER_ID", "G:1234"), ("GAMECENTER_PLAYER_ALIAS", "Ada")))
		{
			string prefs;
			using (var game = new GameRun().TutorialSeen().IPhone())
			{
				game.Load("MainScene");
				game.Tap("gamecenterLogIn");
				Assert.True(game.Until(() => GameRun.Online), "not online");
				Assert.True(ConnectionHandler.Instance.PlayerOpts.IsGameCenter);
				Assert.NotNull(game.GameServer.FindSession("G:1234"));
				Assert.True(game.Until(() => game.Text("Intro/PlayerName") == "Hello, Ada"));
				// The first session's saved prefs are handed to the second, which logs in with
				// Game Center by itself, with no tap.
				prefs = game.SavedPrefs();
				game.AssertNoExceptions();
			}
			using (var game = new GameRun().WithPrefs(prefs).IPhone())
			{
				game.Load("MainScene");
				Assert.True(game.Until(() => GameRun.Online && ConnectionHandler.Instance.PlayerOpts.IsGameCenter), "not online again");
				Assert.NotNull(game.GameServer.FindSession("G:1234"));
				game.Run(1f);
				Assert.True(GameRun.Online);
				Assert.Null(game.PopupText());
				game.AssertNoExceptions();
			}
		}
	}

	[Fact]
	public void WithoutGameCenterItsErrorShowsAndTheGuestLoginStillWorks()
	{
		// Null values leave the Game Center identity unset for the block.
		using (GameRunSteps.Env(("GAMECENTER_PLAYER_ID", null), ("GAMECENTER_PLAYER_ALIAS", null)))
		using (var game = new GameRun().TutorialSeen().IPhone())
		{
			game.Load("MainScene");
			game.Tap("gamecenterLogIn");
			Assert.True(game.Until(() => game.PopupText()?.Contains("Game Center Logging Error") == true), "no Game Center error popup");
			Assert.False(GameRun.Online);
			game.Tap("OkButton");
			game.Tap("GuestLoginButton");
			Assert.True(game.Until(() => GameRun.Online), "the guest login failed after the Game Center error");
			Assert.False(ConnectionHandler.Instance.PlayerOpts.IsGameCenter);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void TheGuestIsOnlineAgainAfterPlayingTheTutorialFromTheIntro()
	{
		using (var game = new GameRun().ShopTipsSeen().LoginAsGuest())
		{
			game.Tap("TutorialButton");
			game.Tap("OkButton");
			Assert.True(game.Until(() => Application.loadedLevelName == "BattleScene", 20f), "no tutorial battle");
			// Quitting through RoomChanges leaves the tutorial battle without playing it out.
			game.Get<RoomChanges>().Quit();
			Assert.True(game.Until(() => Application.loadedLevelName == "MainScene", 5f), "not back in MainScene");
			Assert.True(game.Until(() => GameRun.Online), "not online after the tutorial");
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void SocialLoginLogsInAsItsUserAndWithoutOneStaysOnTheLoginPanel()
	{
		using (GameRunSteps.Env(("SHARESDK_USER_ID", "wx-42"), ("SHARESDK_USER_NAME", "Lin")))
		using (var game = new GameRun().TutorialSeen())
		{
			game.Load("MainScene");
			game.Tap("WeChatLoginButton");
			Assert.True(game.Until(() => GameRun.Online), "not online");
			Assert.Equal("wx-42", ConnectionHandler.Instance.PlayerOpts.Username);
			Assert.NotNull(game.GameServer.FindSession("wx-42"));
			Assert.True(game.Until(() => game.Text("Intro/PlayerName") == "Hello, Lin"));
			game.AssertNoExceptions();
		}
		using (GameRunSteps.Env(("SHARESDK_USER_ID", null), ("SHARESDK_USER_NAME", null)))
		using (var game = new GameRun().TutorialSeen())
		{
			game.Load("MainScene");
			game.Tap("WeChatLoginButton");
			game.Run(2f);
			Assert.False(GameRun.Online);
			Assert.False(game.Get<PopupWithProgress>() != null, "the connecting popup stayed");
			Assert.True(game.Shown("WeChatLoginButton"), "the login panel went away");
			game.AssertNoExceptions();
		}
	}
}
