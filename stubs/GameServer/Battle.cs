// Plain stand-in for the game's server (the real server is not rebuilt): the battle requests.
// PvP and arena searches (always matched with a bot), proving-grounds fights, the arena run, the
// game room's rounds against the bot, replays, emotes and what a player earns after a battle. The
// round rule itself is in BattleRules.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Player
	{
		public int ArenaWins, ArenaLoses;
		public bool ArenaLastMatchWon;
	}

	/// <summary>
	/// A player and a bot and, once confirmed, their game room, where replays are played too.
	/// GameType is the client's enum name: "PG", "PvP" or "Arena".
	/// </summary>
	public class Match
	{
		public string GameType;
		public Session Session;
		public Fighter[] Sides;
		public GameRoom Room;
		public int EncounterIndex = -1, Game, Round;
		/// <summary>SeriesOver: PvP and arena play best of three, then no replay is taken.</summary>
		public bool InGame, ReplayPending, SeriesOver;

		public Fighter Player => Sides[0];

		public Fighter Bot => Sides[1];
	}

	public partial class Server
	{
		public const int PlayerHealth = 100, PlayerEnergy = 50;
		public const int EarnWin = 50, EarnDraw = 25, EarnLoss = 10;
		/// <summary>Play2 asks for at least 3000 scrap and says the arena costs 100.</summary>
		public const int ArenaMinScrap = 3000, ArenaPrice = 100, ArenaMaxWins = 12, ArenaMaxLoses = 3, ArenaWinScrap = 150;

		private static readonly string[] BotAliases = { "Rustbucket", "Scrap Queen", "Sprocket", "Tin Tom", "Bolt" };

		/// <summary>
		/// How long a search takes to find its bot, and the bot to play each round. ReplayDelayMs
		/// parts match.replay from the next game's pushes: the client first reloads BattleScene
		/// (about 1.5 s of overlay), and until then the old scene's receivers would take them.
		/// </summary>
		public int BotMatchDelayMs { get; set; } = 2000;
		public int BotPlayDelayMs { get; set; } = 2500;
		public int ReplayDelayMs { get; set; } = 3000;

		private readonly Dictionary<Session, Match> matches = new Dictionary<Session, Match>();
		private readonly Dictionary<Session, (string Type, int Id)> searches = new Dictionary<Session, (string, int)>();
		private int nextSearchId;
		private int nextBotId;

		partial void RegisterBattleHandlers()
		{
			On("match.join", (s, a) => Search(s, "PvP"));
			On("arena_match.join_arena", (s, a) => Search(s, "Arena"));
			On("match.cancel_searching", (s, a) => searches.Remove(s));
			On("arena_match.cancel_searching_arena", (s, a) => searches.Remove(s));
			On("match.play_against_robot", (s, a) => MatchBot(s, "PvP", searches.TryGetValue(s, out var x) ? x.Id : -1));
			On("match.confirm", Confirm);
			On("match.cancel_opponent", (s, a) => LeaveMatch(s));
			On("match.replay", Replay);
			On("proving_grounds.fight_encounter", FightEncounter);
			On("game.play", Play);
			On("game.quit", (s, a) => LeaveMatch(s));
			On("emote.send", Emote);
			On("arena.get_arena_info", (s, a) => SendArenaInfo(s));
			On("arena.enter_arena", EnterArena);
			On("arena.arena_forfeit", ForfeitArena);
			On("arena.claim_rewards", ClaimArenaRewards);
			SessionClosed += LeaveMatch;
		}

		private Match MatchOf(Session s) => matches.TryGetValue(s, out var m) ? m : null;

		private static ISFSArray ToArray(List<ISFSObject> records)
		{
			var array = SFSArray.NewInstance();
			records.ForEach(array.AddSFSObject);
			return array;
		}

		private void SendResult(Match m, ISFSObject playResult)
		{
			Send(m.Session, "game.play", Obj("roomId", m.Room.Id, "playresult", playResult), m.Room);
		}

		private void Search(Session s, string type)
		{
			if (type == "Arena" && (!s.Player.InArena || ArenaRunOver(s.Player)))
			{
				Log(s, "  refused: no arena run open");
				return;
			}
			LeaveMatch(s);
			int id = ++nextSearchId;
			searches[s] = (type, id);
			Schedule(BotMatchDelayMs, () => MatchBot(s, type, id));
		}

		/// <summary>A search still open finds a bot: PvP shows match.opponent_found and waits for match.confirm.</summary>
		private void MatchBot(Session s, string type, int searchId)
		{
			if (!searches.TryGetValue(s, out var search) || search != (type, searchId))
			{
				return;
			}
			searches.Remove(s);
			// The goat is the tutorial's opponent only: it has no emotes.
			var portraits = Seed.Characters.Where(c => c != "goat").ToList();
			string portrait = portraits.Count > 0 ? portraits[Random.Next(portraits.Count)] : "goldie";
			var bot = NewBot(BotAliases[Random.Next(BotAliases.Length)], portrait, Math.Max(1, s.Player.RankNum - Random.Next(3)), 0);
			var m = matches[s] = new Match { GameType = type, Session = s, Sides = new[] { Human(s), bot } };
			if (type == "PvP")
			{
				Send(s, "match.opponent_found", Obj("name", bot.Alias, "portrait", bot.Portrait, "rank", bot.Rank));
			}
			else
			{
				StartMatch(m);
			}
		}

		private void Confirm(Session s, ISFSObject args)
		{
			var m = MatchOf(s);
			if (m == null || m.Room != null)
			{
				Log(s, "  ignored: no opponent to confirm");
				return;
			}
			Send(s, "match.confirm", Obj("result", true));
			StartMatch(m);
		}

		/// <summary>{ encounterIndex }: a bot with the encounter's name, portrait, HP, MP, behavior and item.</summary>
		private void FightEncounter(Session s, ISFSObject args)
		{
			int index = args.GetInt("encounterIndex");
			if (index < 0 || index >= Seed.Encounters.Count || index > s.Player.EncountersPassed)
			{
				Log(s, "  refused: encounter " + index + " is not open");
				return;
			}
			LeaveMatch(s);
			var e = Seed.ToSFSObject(Seed.Encounters[index]);
			var bot = NewBot(e.GetUtfString("name"), e.GetUtfString("portrait"), 0, e.GetInt("item"));
			bot.Name = bot.Alias == s.Player.Name ? bot.Alias + " (bot)" : bot.Alias;
			bot.StartHealth = e.GetInt("HP");
			bot.StartEnergy = e.GetInt("MP");
			bot.Behavior = e.GetUtfString("behavior");
			var taunts = e.GetSFSObject("taunts");
			foreach (var key in taunts?.GetKeys() ?? new string[0])
			{
				bot.Taunts.AddRange(taunts.GetSFSArray(key).OfType<string>());
			}
			StartMatch(matches[s] = new Match { GameType = "PG", Session = s, EncounterIndex = index, Sides = new[] { Human(s), bot } });
		}

		private Fighter Human(Session s)
		{
			var p = s.Player;
			var f = new Fighter { Name = p.Name, Alias = p.Alias, Portrait = p.Portrait, Rank = p.RankNum, StartHealth = PlayerHealth, StartEnergy = PlayerEnergy };
			f.Build.AddRange(p.Build.Select(p.FindItem).Where(item => item != null));
			return f;
		}

		/// <summary>A bot's build: a random weapon, shield, recharger and any item, plus extraItem when not 0.</summary>
		private Fighter NewBot(string alias, string portrait, int rank, int extraItem)
		{
			var bot = new Fighter { Name = "bot-" + (++nextBotId), Alias = alias, Portrait = portrait, Rank = rank, Behavior = "balanced", StartHealth = PlayerHealth, StartEnergy = PlayerEnergy };
			var ids = Seed.ItemTemplates.Select(t => t.GetProperty("id").GetInt32()).ToList();
			foreach (int kind in new[] { 0, 1, 2, -1 })
			{
				var pick = ids.FindAll(id => kind < 0 || Math.Min(id / 100, 3) == kind);
				if (pick.Count > 0)
				{
					bot.Build.Add(NewItem(pick[Random.Next(pick.Count)], bot.Name + "-item-" + bot.Build.Count));
				}
			}
			if (extraItem != 0)
			{
				bot.Build.Add(NewItem(extraItem, bot.Name + "-item-" + bot.Build.Count));
			}
			return bot;
		}

		/// <summary>
		/// Joins a game room { isBot, gamesPlayed }, pushes inventory.get_current_battle_build and
		/// answers match.join with what BattleHatSettings reads; then the first game starts.
		/// </summary>
		private void StartMatch(Match m)
		{
			m.Room = CreateRoom(m.GameType + " game", true, Obj("isBot", true, "gamesPlayed", 0));
			m.Room.Name += " " + m.Room.Id;
			JoinRoom(m.Session, m.Room);
			Send(m.Session, "inventory.get_current_battle_build", Obj("build", ToArray(m.Player.Build)));
			Send(m.Session, "match.join", Obj("gameType", m.GameType, "opponentPortait", m.Bot.Portrait, "opponentAlias", m.Bot.Alias, "ownRank", m.Player.Rank, "oppRank", m.Bot.Rank));
			StartGame(m);
		}

		/// <summary>What BattleScene reads once loaded; meanwhile they wait in the client's command queue.</summary>
		private void StartGame(Match m)
		{
			m.ReplayPending = false;
			if (MatchOf(m.Session) != m)
			{
				return;
			}
			m.Game++;
			m.Round = 1;
			m.InGame = true;
			SetRoomVariables(m.Room, Obj("gamesPlayed", m.Game));
			var vitals = SFSArray.NewInstance();
			foreach (var f in m.Sides)
			{
				BattleRules.Reset(f);
				vitals.AddSFSObject(Obj("playerName", f.Name, "health", f.Health, "energy", f.Energy));
			}
			Send(m.Session, "game.game_type", Obj("gameType", m.GameType), m.Room);
			Send(m.Session, "game.opponent_info", Obj("opponentName", m.Bot.Name, "opponentBuild", ToArray(m.Bot.Build), "opponentPortait", m.Bot.Portrait, "opponentAlias", m.Bot.Alias), m.Room);
			SendResult(m, Obj("type", "GameBegin", "vitals", vitals));
			ScheduleBot(m);
		}

		/// <summary>The bot plays a random playable item BotPlayDelayMs into each round (game.opp_play).</summary>
		private void ScheduleBot(Match m)
		{
			int game = m.Game, round = m.Round;
			Schedule(BotPlayDelayMs, () =>
			{
				if (m.InGame && m.Game == game && m.Round == round)
				{
					m.Bot.Play = BattleRules.ChooseBotPlay(m.Bot, Random);
					Send(m.Session, "game.opp_play", Obj("roomId", m.Room.Id), m.Room);
					ResolveIfPlayed(m);
				}
			});
		}

		/// <summary>{ itemIndex }: PlaySuccess or PlayFailure { error }; -100 passes the round unanswered.</summary>
		private void Play(Session s, ISFSObject args)
		{
			var m = MatchOf(s);
			if (m == null || !m.InGame)
			{
				Log(s, "  ignored: no game running");
				return;
			}
			int index = args.GetInt("itemIndex");
			string error = m.Player.Play != null ? "Already played this round" : index == BattleRules.NoPlay ? null : BattleRules.CanPlay(m.Player, index);
			if (error != null)
			{
				SendResult(m, Obj("type", "PlayFailure", "error", error));
				return;
			}
			m.Player.Play = index;
			if (index != BattleRules.NoPlay)
			{
				SendResult(m, Obj("type", "PlaySuccess"));
			}
			ResolveIfPlayed(m);
		}

		/// <summary>Once both sides played: RoundResolve { playerPlays, commands }, or the game's end.</summary>
		private void ResolveIfPlayed(Match m)
		{
			Fighter a = m.Player, b = m.Bot;
			if (a.Play == null || b.Play == null)
			{
				return;
			}
			var plays = SFSArray.NewInstance();
			plays.AddSFSObject(Obj("playerName", a.Name, "itemIndex", a.Play.Value));
			plays.AddSFSObject(Obj("playerName", b.Name, "itemIndex", b.Play.Value));
			var resolve = Obj("playerPlays", plays, "commands", BattleRules.Resolve(m.Sides, m.Round, Random));
			a.Play = b.Play = null;
			if (a.Health > 0 && b.Health > 0 && m.Round < BattleRules.MaxRounds)
			{
				resolve.PutUtfString("type", "RoundResolve");
				SendResult(m, resolve);
				m.Round++;
				ScheduleBot(m);
				return;
			}
			bool draw = a.Health == b.Health || (a.Health <= 0 && b.Health <= 0);
			EndGame(m, draw ? null : a.Health > b.Health ? a : b, resolve);
		}

		/// <summary>
		/// GameEnd { roundResolve, playerWon, result }, game.battle_earn, the rank (PvP), the rewards
		/// (PG), the arena run; a finished PvP series sends game.quit so the end screen disables replay.
		/// </summary>
		private void EndGame(Match m, Fighter winner, ISFSObject resolve)
		{
			var s = m.Session;
			var p = s.Player;
			bool won = winner == m.Player, lost = winner == m.Bot;
			int earn = won ? EarnWin : lost ? EarnLoss : EarnDraw;
			m.InGame = false;
			if (winner != null)
			{
				winner.GameWins++;
			}
			m.SeriesOver = m.GameType != "PG" && (winner?.GameWins >= 2 || (m.GameType == "PvP" && m.Game >= 3));
			p.Scrap += earn;
			SendResult(m, Obj("type", "GameEnd", "roundResolve", resolve, "playerWon", winner?.Name ?? string.Empty, "result", winner != null ? "Win" : "Draw"));
			Send(s, "game.battle_earn", Obj("scrap", earn), m.Room);
			if (won)
			{
				AdvanceQuests(s, 1, 1);
			}
			if (m.GameType == "PvP")
			{
				// Awesometer reads stars 1 (empty bar) to the rank's stars + 1 (full): a win adds one,
				// and a full bar moves a rank up; a loss takes one.
				int full = (Seed.Ranks.Find(r => r.Num == p.RankNum)?.Stars ?? 5) + 1;
				p.RankStars = Math.Min(full, Math.Max(1, p.RankStars + (won ? 1 : lost ? -1 : 0)));
				bool rankUp = p.RankStars == full && p.RankNum > 1;
				p.RankNum -= rankUp ? 1 : 0;
				p.RankStars = rankUp ? 1 : p.RankStars;
				Send(s, "ranks.get_current_rank", Obj("rank", Obj("num", p.RankNum, "stars", p.RankStars)));
				if (won)
				{
					AdvanceQuests(s, 6, 1);
				}
			}
			else if (m.GameType == "PG")
			{
				ProvingGroundsRewards(s, m.EncounterIndex, won);
			}
			else if (m.SeriesOver)
			{
				ArenaSeriesEnded(s, won);
			}
			SendScrap(s);
			if (m.SeriesOver && m.GameType == "PvP")
			{
				Send(s, "game.quit", Obj("roomId", m.Room.Id), m.Room);
			}
		}

		/// <summary>
		/// The first win over the next encounter advances encountersPassed and gives what the preview
		/// shows (scrap, its portrait if locked, item); else reward.no_reward ends the rewards step.
		/// </summary>
		private void ProvingGroundsRewards(Session s, int index, bool won)
		{
			var p = s.Player;
			var e = Seed.ToSFSObject(Seed.Encounters[index]);
			if (!won || index != p.EncountersPassed)
			{
				Send(s, "reward.no_reward", Obj());
				return;
			}
			p.EncountersPassed++;
			p.Scrap += e.GetInt("scrap");
			Send(s, "proving_grounds.get_encounters_passed", Obj("encountersPassed", p.EncountersPassed));
			AdvanceQuests(s, 3, 1);
			string portrait = e.GetUtfString("portrait");
			var item = e.ContainsKey("item") ? NewItem(e.GetInt("item")) : null;
			var rewards = new[]
			{
				e.GetInt("scrap") > 0 ? ("reward.scrap", Obj("scrap", e.GetInt("scrap"))) : default,
				UnlockPortrait(s, portrait) ? ("reward.portrait", Obj("portrait", portrait)) : default,
				item != null ? ("reward.item", Obj("item", item)) : default
			};
			if (item != null)
			{
				p.Items.Add(item);
			}
			foreach (var (cmd, args) in rewards.Where(r => r.Item1 != null).DefaultIfEmpty(("reward.no_reward", Obj())))
			{
				Send(s, cmd, args);
			}
		}

		/// <summary>
		/// { replay: true } after a game (the bot always agrees): match.replay, and the next game
		/// ReplayDelayMs later in the same room. replay false (sent as the button is set up) is ignored.
		/// </summary>
		private void Replay(Session s, ISFSObject args)
		{
			var m = MatchOf(s);
			if (m?.Room == null || !args.GetBool("replay") || m.InGame || m.ReplayPending)
			{
				return;
			}
			if (m.SeriesOver)
			{
				Log(s, "  refused: the series is over");
				return;
			}
			m.ReplayPending = true;
			Send(s, "match.replay", Obj("replay", true), m.Room);
			Schedule(ReplayDelayMs, () => StartGame(m));
		}

		/// <summary>
		/// game.quit, a new search or fight, or a closed connection: leaves the room (a running game
		/// is dropped); an unfinished arena series is lost, and the arena scene gets its info.
		/// </summary>
		private void LeaveMatch(Session s)
		{
			var m = MatchOf(s);
			searches.Remove(s);
			if (m == null)
			{
				return;
			}
			matches.Remove(s);
			m.InGame = false;
			if (m.Room != null && m.Room.Members.Contains(s))
			{
				LeaveRoom(s, m.Room);
			}
			if (m.Room != null && m.GameType == "Arena")
			{
				if (!m.SeriesOver)
				{
					ArenaSeriesEnded(s, false);
				}
				SendArenaInfo(s);
			}
		}

		/// <summary>{ name }: the bot answers a second later, in the proving grounds with a taunt (emote.say).</summary>
		private void Emote(Session s, ISFSObject args)
		{
			var m = MatchOf(s);
			string name = args.GetUtfString("name") ?? string.Empty;
			Schedule(1000, () =>
			{
				if (m?.Room != null && MatchOf(s) == m)
				{
					var taunts = m.Bot.Taunts;
					Send(s, taunts.Count > 0 ? "emote.say" : "emote.show", taunts.Count > 0 ? Obj("text", taunts[Random.Next(taunts.Count)]) : Obj("name", name), m.Room);
				}
			});
		}

		private static bool ArenaRunOver(Player p) => p.InArena && (p.ArenaWins >= ArenaMaxWins || p.ArenaLoses >= ArenaMaxLoses);

		private void SendArenaInfo(Session s)
		{
			var p = s.Player;
			Send(s, "arena.get_arena_info", Obj("inArena", p.InArena, "wins", p.ArenaWins, "loses", p.ArenaLoses, "lastMatchWon", p.ArenaLastMatchWon, "rewardsReady", ArenaRunOver(p)));
		}

		private void ArenaSeriesEnded(Session s, bool won)
		{
			var p = s.Player;
			if (p.InArena)
			{
				p.ArenaLastMatchWon = won;
				p.ArenaWins = Math.Min(ArenaMaxWins, p.ArenaWins + (won ? 1 : 0));
				p.ArenaLoses = Math.Min(ArenaMaxLoses, p.ArenaLoses + (won ? 0 : 1));
				AdvanceQuests(s, 4, 1);
			}
		}

		/// <summary>A refusal sends only the scrap: any arena.enter_arena opens the arena scene.</summary>
		private void EnterArena(Session s, ISFSObject args)
		{
			var p = s.Player;
			if (!p.InArena && p.Scrap >= ArenaMinScrap)
			{
				p.Scrap -= ArenaPrice;
				p.InArena = true;
				p.ArenaWins = p.ArenaLoses = 0;
				p.ArenaLastMatchWon = false;
			}
			SendScrap(s);
			if (p.InArena)
			{
				Send(s, "arena.enter_arena", Obj("result", true));
			}
			else
			{
				Log(s, "  refused: " + p.Scrap + " scrap, at least " + ArenaMinScrap + " needed");
			}
		}

		private void ForfeitArena(Session s, ISFSObject args)
		{
			if (s.Player.InArena)
			{
				searches.Remove(s);
				s.Player.ArenaLoses = ArenaMaxLoses;
				s.Player.ArenaLastMatchWon = false;
			}
			SendArenaInfo(s);
		}

		/// <summary>Pays ArenaWinScrap a win; no item, as the arena scene drops reward.item.</summary>
		private void ClaimArenaRewards(Session s, ISFSObject args)
		{
			var p = s.Player;
			if (!ArenaRunOver(p))
			{
				Log(s, "  refused: the arena run is not over");
				return;
			}
			int scrap = p.ArenaWins * ArenaWinScrap;
			p.InArena = false;
			p.ArenaWins = p.ArenaLoses = 0;
			if (scrap > 0)
			{
				p.Scrap += scrap;
				Send(s, "reward.scrap", Obj("scrap", scrap));
				SendScrap(s);
			}
			Send(s, "arena.rewards_received", Obj("scrap", scrap));
		}
	}
}
