/*
 * Drives the main menu through GameRun. Each test logs in a guest, waits with Until for server
 * data to reach the screen, then taps, swipes or types. It then checks the screen state, stored
 * prefs and server values. Some tests change the GameServer seed before login, so the client meets
 * a refused version or a chosen rank. Every test ends with AssertNoExceptions, so errors raised
 * during the run fail it.
 */
using System;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void IntroGreetsThePlayerAndTheMuteToggleIsStored()
	{
		using (var game = new GameRun().ShopTipsSeen().LoginAsGuest())
		{
			// The current text is the failure message, so a wrong greeting shows in the output.
			Assert.True(game.Until(() => game.Text("Intro/PlayerName") == "Hello, Scavenger"), game.Text("Intro/PlayerName"));
			game.Run(1f);
			Assert.Null(game.PopupText());
			Assert.False(game.Shown("ShortcutMenu/Blocker"), "the menu is locked for an accepted version");
			// The finally resets the static Sounds.mute, which outlives this GameRun, so a failing
			// assertion cannot leave later tests muted.
			try
			{
				game.Tap("Intro/Screen/mute");
				Assert.Equal(1, PlayerPrefs.GetInt("mute"));
				Assert.True(Sounds.mute);
				game.Tap("Intro/Screen/mute");
				Assert.Equal(0, PlayerPrefs.GetInt("mute"));
				Assert.False(Sounds.mute);
			}
			finally
			{
				Sounds.mute = false;
			}
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void AClientVersionTheServerRefusesLocksTheMenuWithTheUpdatePopup()
	{
		using (var game = new GameRun())
		{
			// The seeded server refuses client version 11, so login ends with the update popup and
			// the ShortcutMenu blocker shown.
			game.GameServer.Seed.ClientVersion = "11";
			game.ShopTipsSeen().LoginAsGuest();
			Assert.True(game.Until(() => game.PopupText()?.Contains("your client needs to be updated") == true), "no update popup");
			Assert.True(game.Shown("ShortcutMenu/Blocker"), "the menu is not locked");
			// With the blocker up, the swipe is ignored and the screen stays on Intro.
			game.Type("swipe left");
			Assert.Equal(MainSceneState.Intro, game.Screen());
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void ShortcutsAndSwipesMoveBetweenScreensAndTheHeaderShowsScrap()
	{
		using (var game = new GameRun().ShopTipsSeen().LoginAsGuest())
		{
			Assert.True(game.Until(() => game.ShownScrap() == 3500), "header scrap " + game.ShownScrap());
			game.Tap("CharacterButton");
			game.Run(1f);
			Assert.Equal(MainSceneState.Character, game.Screen());
			// The Character screen slides the menu one screen width to the left; the comparison
			// rounds to one decimal place.
			Assert.Equal(-Screen.width, game.Find("Canvas/Menu").transform.localPosition.x, 1);
			game.Type("swipe left");
			Assert.Equal(MainSceneState.Inventory, game.Screen());
			game.Type("swipe right");
			Assert.Equal(MainSceneState.Character, game.Screen());
			game.Tap("PlayButton");
			game.Run(0.5f);
			Assert.Equal(MainSceneState.Play1, game.Screen());
			game.Tap("PlayButton");
			Assert.Equal(MainSceneState.Play2, game.Screen());
			game.Tap("ScrapWidget");
			Assert.Equal(MainSceneState.Shop1, game.Screen());
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void TheHeaderShowsTheServersRankAndTheRankTableArrives()
	{
		using (var game = new GameRun())
		{
			game.GameServer.Seed.StartingRank = new GameServer.Seed.RankEntry { Num = 7, Stars = 3 };
			game.ShopTipsSeen().LoginAsGuest();
			Assert.True(game.Until(() => game.Text("RankWidget/PlayerRank") == "7"), "header rank " + game.Text("RankWidget/PlayerRank"));
			var ranks = Singleton<RankService>.Instance;
			Assert.Equal(3, ranks.CurrentRank.Value.Stars);
			// GetRankInfo may throw NullReferenceException before the rank table arrives; Try
			// turns that into null so Until can keep polling.
			Assert.True(game.Until(() => Try(() => ranks.GetRankInfo(ranks.CurrentRank.Value)) != null), "no rank table");
			var info = ranks.GetRankInfo(ranks.CurrentRank.Value);
			Assert.Equal(7, info.Num);
			// Rank 7 is index 6 of the zero-based Ranks list.
			Assert.Equal(game.GameServer.Seed.Ranks[6].Stars, info.Stars);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void AOneTimeTipIsShownOnceAndNotAgainInANewSession()
	{
		string prefs;
		using (var game = new GameRun().LoginAsGuest())
		{
			Assert.True(game.Until(() => game.Shown("UpgradeBagTipsWrapper")), "no first-bag tip");
			Assert.Equal(MainSceneState.Shop1, game.Screen());
			game.Tap("UpgradeBagButton");
			Assert.True(game.Until(() => game.Shown("BuyItemTipsWrapper")), "no item-box tip after the bag");
			// The saved prefs carry which tips were seen into the second GameRun, which logs in on
			// its own from them.
			prefs = game.SavedPrefs();
			game.AssertNoExceptions();
		}
		using (var game = new GameRun().WithPrefs(prefs))
		{
			game.Load("MainScene");
			Assert.True(game.Until(() => GameRun.Online), "the saved guest did not log in");
			Assert.True(game.Until(() => game.Shown("BuyItemTipsWrapper")), "the tips were not checked");
			Assert.False(game.Shown("UpgradeBagTipsWrapper"), "the first-bag tip came again");
			game.AssertNoExceptions();
		}
	}

	/// <summary>
	/// Returns the result of get, or null when get throws NullReferenceException; any other
	/// exception still propagates.
	/// </summary>
	static T Try<T>(Func<T> get) where T : class
	{
		try
		{
			return get();
		}
		catch (NullReferenceException)
		{
			return null;
		}
	}
}
