// Plain stand-in for the game's server (the real server is not rebuilt): the two sides of a battle
// and a plain round rule computed from the two played items' stats. The real game's rules are not
// rebuilt; this one only keeps the commands that CommandAnimator applies in step with the state.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	/// <summary>
	/// One side of a battle. Name is the playerName of vitals, plays and commands; Play is an index
	/// into Build (BattleRules.NoPlay for none), null until this round's play.
	/// </summary>
	public class Fighter
	{
		public string Name, Alias, Portrait;
		public int Rank;
		public List<ISFSObject> Build = new List<ISFSObject>();
		/// <summary>A bot's taste: "aggressive" favours attacks, "defensive" shields.</summary>
		public string Behavior;
		/// <summary>A proving-grounds bot's lines, said back to emotes.</summary>
		public List<string> Taunts = new List<string>();
		public int StartHealth = 100, StartEnergy = 50, Health, Energy, GameWins;
		public int[] Cooldowns, Magazines, UsesLeft;
		public List<Effect> Effects = new List<Effect>();
		public int? Play;
	}

	/// <summary>
	/// A status effect as sent ({ name, duration, value, disabledItems? }); like the client's
	/// StatusEffectsWidget, it acts in the duration rounds after the one it was added in.
	/// </summary>
	public class Effect
	{
		public ISFSObject Data;
		public int AddedRound, RoundsLeft;

		public string Name => Data.GetUtfString("name");
	}

	public static class BattleRules
	{
		/// <summary>RoundResolve.UNABLE_TO_PLAY: no item this round.</summary>
		public const int NoPlay = -100;
		/// <summary>A game still running after this many rounds ends; the higher health wins.</summary>
		public const int MaxRounds = 50;

		public static void Reset(Fighter f)
		{
			f.Health = f.StartHealth;
			f.Energy = f.StartEnergy;
			f.Cooldowns = new int[f.Build.Count];
			f.Magazines = new int[f.Build.Count];
			f.UsesLeft = f.Build.Select(item => item.GetInt("uses")).ToArray();
			f.Effects.Clear();
			f.Play = null;
		}

		/// <summary>Null when the item may be played this round, otherwise why not.</summary>
		public static string CanPlay(Fighter f, int index)
		{
			var item = index >= 0 && index < f.Build.Count ? f.Build[index] : null;
			return item == null ? "No item at index " + index
				: f.Cooldowns[index] > 0 ? "Cooldown: " + f.Cooldowns[index] + " rounds"
				: item.GetInt("uses") > 0 && f.UsesLeft[index] <= 0 ? "No uses left"
				: f.Effects.Exists(e => e.Name == "Disable" && e.Data.GetSFSArray("disabledItems").OfType<int>().Contains(index)) ? "Disabled"
				: f.Energy < item.GetInt("cost") ? "Not enough energy" : null;
		}

		/// <summary>A random playable item, weighted by the bot's behavior; NoPlay when none is.</summary>
		public static int ChooseBotPlay(Fighter f, Random random)
		{
			var choices = new List<int>();
			for (int i = 0; i < f.Build.Count; i++)
			{
				int kind = Kind(f.Build[i]);
				bool favoured = (f.Behavior == "aggressive" && (kind == 0 || kind == 3)) || (f.Behavior == "defensive" && kind == 1);
				choices.AddRange(Enumerable.Repeat(i, CanPlay(f, i) != null ? 0 : favoured ? 3 : 1));
			}
			return choices.Count == 0 ? NoPlay : choices[random.Next(choices.Count)];
		}

		/// <summary>
		/// Resolves a round from both sides' Play and returns RoundResolve's commands. Earlier Poison
		/// hurts (DamageCommand highlighted "Poison"); a played item costs its cost (CostCommand),
		/// played with an empty magazine it only reloads. Damage = damage + damagePercentOppEnergy
		/// of the opponent's energy, + Empower %, - the opposing shieldingPercent (DefendCommand;
		/// its returnDamage hits back), + the opposing item's damage+ and damagePercent+; one
		/// DamageCommand per hurt side. recharge (+ Overcharge %) adds energy (RechargeCommand). A
		/// statusEffect triggers as the client's item text says (weapon not blocked, shield that
		/// blocked, recharger not attacked, grenade always); harmful ones go on the opponent.
		/// </summary>
		public static ISFSArray Resolve(Fighter[] sides, int round, Random random)
		{
			var commands = SFSArray.NewInstance();
			var items = new ISFSObject[2];
			var acts = new bool[2];
			var energy = sides.Select(f => f.Energy).ToArray();
			var incoming = new int[2];
			for (int i = 0; i < 2; i++)
			{
				var f = sides[i];
				int poison = Active(f, "Poison", round);
				if (poison > 0)
				{
					f.Health -= poison;
					Add(commands, "DamageCommand", "from", sides[1 - i].Name, "target", f.Name, "damage", poison, "statusEffectHighlight", "Poison");
				}
				int index = f.Play ?? NoPlay;
				if (index < 0 || index >= f.Build.Count)
				{
					continue;
				}
				var item = items[i] = f.Build[index];
				if (item.GetInt("cost") > 0)
				{
					f.Energy -= item.GetInt("cost");
					Add(commands, "CostCommand", "target", f.Name, "energyCost", item.GetInt("cost"));
				}
				int bullets = item.GetInt("bullets");
				acts[i] = bullets == 0 || f.Magazines[index] > 0;
				f.Magazines[index] = acts[i] ? Math.Max(0, f.Magazines[index] - 1) : bullets;
				f.UsesLeft[index] -= acts[i] && item.GetInt("uses") > 0 ? 1 : 0;
			}
			var attacks = acts.Select((a, i) => a && (items[i].GetInt("damage") > 0 || items[i].GetInt("damagePercentOppEnergy") > 0)).ToArray();
			var blocks = acts.Select((a, i) => a && items[i].GetInt("shieldingPercent") > 0).ToArray();
			for (int i = 0; i < 2; i++)
			{
				int o = 1 - i;
				if (!attacks[i])
				{
					continue;
				}
				int damage = items[i].GetInt("damage") + energy[o] * items[i].GetInt("damagePercentOppEnergy") / 100;
				damage += damage * Active(sides[i], "Empower", round) / 100;
				if (blocks[o])
				{
					int blocked = damage * items[o].GetInt("shieldingPercent") / 100;
					damage -= blocked;
					incoming[i] += items[o].GetInt("returnDamage");
					Add(commands, "DefendCommand", "from", sides[o].Name, "target", sides[o].Name, "defendedDamage", blocked);
				}
				if (acts[o])
				{
					damage += items[o].GetInt("damage+");
					damage += damage * items[o].GetInt("damagePercent+") / 100;
				}
				incoming[o] += damage;
			}
			for (int i = 0; i < 2; i++)
			{
				int o = 1 - i;
				var f = sides[i];
				if (incoming[i] > 0)
				{
					f.Health -= incoming[i];
					Add(commands, "DamageCommand", "from", sides[o].Name, "target", f.Name, "damage", incoming[i]);
				}
				int recharge = acts[i] ? items[i].GetInt("recharge") : 0;
				recharge += recharge * Active(f, "Overcharge", round) / 100;
				if (recharge > 0)
				{
					f.Energy += recharge;
					Add(commands, "RechargeCommand", "from", f.Name, "target", f.Name, "energyIncrease", recharge);
				}
				// Effects from earlier rounds tick down at the round's end, as the client's do.
				f.Effects.RemoveAll(e => e.AddedRound < round && --e.RoundsLeft <= 0);
				for (int k = 0; k < f.Cooldowns.Length; k++)
				{
					f.Cooldowns[k] = Math.Max(0, f.Cooldowns[k] - 1);
				}
				if (items[i] != null)
				{
					// The client also keeps the full cooldown through the round it was played in.
					f.Cooldowns[f.Play.Value] = items[i].GetInt("cooldown");
				}
				// Added after the tick above; an effect added this round is not ticked.
				var effect = acts[i] ? items[i].GetSFSObject("statusEffect") : null;
				int kind = acts[i] ? Kind(items[i]) : -1;
				if (effect != null && (kind == 3 || (kind == 0 && !blocks[o]) || (kind == 1 && attacks[o]) || (kind == 2 && !attacks[o])))
				{
					bool harmful = new[] { "Poison", "Disable", "EnergyLeak" }.Contains(effect.GetUtfString("name"));
					AddEffect(commands, sides[i], harmful ? sides[o] : sides[i], effect, round, random);
				}
			}
			return commands;
		}

		/// <summary>0 weapon, 1 shield, 2 recharger, 3 grenade: by template id, as the client types items.</summary>
		public static int Kind(ISFSObject item) => Math.Min(item.GetInt("itemId") / 100, 3);

		/// <summary>The value of an effect acting this round, or 0.</summary>
		private static int Active(Fighter f, string name, int round)
		{
			var e = f.Effects.Find(x => x.Name == name && x.AddedRound < round);
			return e != null ? e.Data.GetInt("value") : 0;
		}

		/// <summary>
		/// Puts the effect on target, replacing one of the same name. Disable picks value (2 when
		/// unset) random item indexes of the target's build as its disabledItems.
		/// </summary>
		private static void AddEffect(ISFSArray commands, Fighter from, Fighter target, ISFSObject effect, int round, Random random)
		{
			string name = effect.GetUtfString("name");
			var data = Server.Obj("name", name, "duration", effect.GetInt("duration"), "value", effect.GetInt("value"));
			if (name == "Disable")
			{
				var disabled = SFSArray.NewInstance();
				int count = effect.GetInt("value") > 0 ? effect.GetInt("value") : 2;
				Enumerable.Range(0, target.Build.Count).OrderBy(_ => random.Next()).Take(count).ToList().ForEach(disabled.AddInt);
				data.PutSFSArray("disabledItems", disabled);
			}
			target.Effects.RemoveAll(e => e.Name == name);
			target.Effects.Add(new Effect { Data = data, AddedRound = round, RoundsLeft = Math.Max(1, effect.GetInt("duration")) });
			Add(commands, "StatusEffectCommand", "from", from.Name, "target", target.Name, "type", "Add", "statusEffect", data);
		}

		private static void Add(ISFSArray commands, string name, params object[] keyValues)
		{
			var command = Server.Obj(keyValues);
			command.PutUtfString("name", name);
			commands.AddSFSObject(command);
		}
	}
}
