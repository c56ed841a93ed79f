/*
 * Runs the end-of-match screen. Server commands set the game type, the battle's scrap reward and
 * the replay state. Show, run as a coroutine, steps through the result animation, the rank meter
 * when it applies, the scrap screen and, for PG games, the rewards, then quits the room. UI taps
 * only set flags that the waiting coroutines poll once per frame. Toggling the replay button sends
 * match.replay with its state to the server, and a match.replay command back loads the next game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class EndScreenScript : MonoBehaviour, ICommandReceiver {

	public EndScreenHeroWidgetScript HeroWidget;

	public GameResultWidget GameResultWidget;
	public GameResult GameResult
	{
		get { return GameResultWidget.GameResult; }
		set { GameResultWidget.GameResult = value; }
	}

	public Awesometer Awesometer;
	public ScrapScreen ScrapScreen;
	public RewardsWidget RewardsWidget;
	public RoomChanges RoomChanges;
	public BattleHat BattleHat;
	public ReplayButton ReplayButton;

	private bool shouldShowRankWidget;

	private GameType gameType;
	private GameType GameType
	{
		get { return gameType; }
		set
		{
			gameType = value;
			switch (value)
			{
				case GameType.PvP:
					var activeRank = Singleton<RankService>.Instance.CurrentRank.Value;
					var rank = Singleton<RankService>.Instance.GetRankInfo (activeRank);
					Awesometer.SetCurrentRank (rank, activeRank);
					var activeRoom = Singleton<RoomService>.Instance.FindGameRoomSelf ();
					var gamesPlayedVariable = activeRoom.GetVariable ("gamesPlayed");
					var gamesPlayed = gamesPlayedVariable.GetIntValue ();
					// In PvP the rank widget is shown only while the room's gamesPlayed variable
					// is 3 or less.
					shouldShowRankWidget = gamesPlayed <= 3;
					ReplayButton.Disable = false;
					break;
				case GameType.Arena:
					ReplayButton.Disable = true;
					break;
				case GameType.PG:
					ReplayButton.Disable = false;
					break;
				case GameType.Tutorial:
					break;
			}
		}
	}

	private EndScreenSounds sounds;

	private void Awake()
	{
		// Tutorial stays the game type until a game.game_type command arrives, so without one Show
		// quits right after the first tap.
		GameType = GameType.Tutorial;
	}

	private void Start ()
	{
		sounds = FindObjectOfType<EndScreenSounds> ();
		Singleton<Server>.Instance.Subscribe (this);
		Singleton<EconomyService>.Instance.Scrap.Once ((int scrap) => {
			// Unity overloads equality for destroyed objects, so this check skips the callback
			// when it runs after this component is gone.
			if (this == null || this.Equals (null))
				return;
			ScrapScreen.ScrapBeforeReward = scrap;
		});
		ReplayButton.Toggled += OnReplayButtonToggled;
	}

	private void OnDestroy ()
	{
		ReplayButton.Toggled -= OnReplayButtonToggled;
		Singleton<Server>.Instance.Unsubscribe (this);
	}

	private bool screenBlockerTapped;
	public void ScreenBlockerTapped ()
	{
		screenBlockerTapped = true;
	}

	private bool scrapScreenOKButtonTapped;
	public void ScrapScreeOKButtonTapped()
	{
		scrapScreenOKButtonTapped = true;
	}

	public IEnumerator Show()
	{
		// Arena counts this result together with the earlier ones in BattleHat, and until either
		// side reaches 2, replay is requested at once and the screen is skipped. Example: an
		// earlier Victory plus this Defeat gives 1 and 1, so replay is requested; an earlier
		// Victory plus this Victory gives 2, so the screen shows.
		if (GameType == GameType.Arena)
		{
			var victories = this.GameResult == GameResult.Victory ? 1 : 0;
			var defeats = this.GameResult == GameResult.Defeat ? 1 : 0;
			foreach (var result in BattleHat.Settings.GameResults)
			{
				if (result == GameResult.Victory)
				{
					victories++;
				}
				else if (result == GameResult.Defeat)
				{
					defeats++;
				}
			}
			if (victories < 2 && defeats < 2)
			{
				OnReplayButtonToggled (true);
				yield break;
			}
		}

		Animator animator = GetComponent<Animator>();
		animator.SetTrigger("ShowResult");

		if (sounds != null)
		{
			if (GameResult == GameResult.Victory)
				sounds.PlaySound(sounds.EpicWin);
			else
				sounds.PlaySound(sounds.Defeat);
		}

		yield return StartCoroutine(WaitForPlayerToTapScreen());

		if(GameType == GameType.Tutorial)
		{
			RoomChanges.Quit();
			yield break;
		}

		if(GameType == GameType.PvP && shouldShowRankWidget)
			yield return StartCoroutine(ShowAwesometer(animator));
		

		animator.SetTrigger("ShowScrapScreen");
		yield return StartCoroutine(WaitForPlayerToTapOKButtonOnScrapScreen());

		// Rewards that already finished, as after a reward.no_reward command, won't raise
		// RewardsFinished again, so the wait is skipped.
		if (GameType == GameType.PG && !RewardsWidget.RewardsFinishedCalled)
		{
			RewardsWidget.ShowRewards();
			var rewardsShown = false;
			Action onRewardsFinished = () => {
				rewardsShown = true;
			};
			RewardsWidget.RewardsFinished += onRewardsFinished;

			while(!rewardsShown)
				yield return null;

			RewardsWidget.RewardsFinished -= onRewardsFinished;
		}

		RoomChanges.Quit();
	}

	IEnumerator WaitForPlayerToTapScreen()
	{
		while (!screenBlockerTapped)
			yield return null;

		// Cleared so the next wait needs a fresh tap.
		screenBlockerTapped = false;
	}

	IEnumerator WaitForPlayerToTapOKButtonOnScrapScreen()
	{
		while (!scrapScreenOKButtonTapped)
			yield return null;
	}

	IEnumerator ShowAwesometer(Animator animator)
	{
		animator.SetTrigger("ShowAwesometer");

		// A tap within 1.5 s skips the rank animation entirely and is consumed; otherwise the
		// current rank is read once and animated to.
		var waitUntil = Time.time + 1.5f;
		while (waitUntil > Time.time)
		{
			if (screenBlockerTapped)
			{
				screenBlockerTapped = false;
				yield break;
			}
			yield return null;
		}

		Singleton<RankService>.Instance.CurrentRank.Once ((Rank rank) => {
			var newRank = Singleton<RankService>.Instance.GetRankInfo(rank);
			Awesometer.AnimateToNewRank(newRank, rank);
		});

		yield return StartCoroutine(WaitForPlayerToTapScreen());
	}

	public bool Receive(Command cmd)
	{
		var c = cmd as ExtensionCommand;
		if (c != null)
		{
			if (c.Cmd == "game.battle_earn")
			{
				var scrapReward = (int)c.Params["scrap"];
				ScrapScreen.ScrapReward = scrapReward;
				Singleton<AnalyticsService>.Instance.PlayerEarnedNormalScrapFromBattle(scrapReward);
				return true;
			}

			if(c.Cmd == "game.game_type")
			{
				// The gameType string must match a GameType member name, as Enum.Parse requires.
				GameType = (GameType)Enum.Parse(typeof(GameType), c.Params["gameType"] as string);
				Singleton<Logger>.Instance.Log(LogTag.EndScreen, "Received game type =" + GameType.ToString(), null);
				return true;
			}

			if (c.Cmd == "game.quit")
			{
				var roomIdFromAnotherUser = (int)c.Params["roomId"];
				var room = Singleton<RoomService>.Instance.FindGameRoomSelf();
				// Replay is disabled only when the quit names this player's own room.
				if(room != null && roomIdFromAnotherUser == room.Id)
					ReplayButton.Disable = true;
				return true;
			}

			if (c.Cmd == "match.replay")
			{
				StartCoroutine(BattleHat.LoadNextGame(GameResult));
				return true;
			}
		}

		return false;
	}

	private void OnReplayButtonToggled(bool replay)
	{
		var cmd = new ExtensionCommand("match.replay");
		cmd.Params["replay"] = replay;
		Singleton<Server>.Instance.Send(cmd);
	}
}
