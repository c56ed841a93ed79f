// Plain stand-in for the game's server (the real server is not rebuilt): the answers to login,
// economy, inventory, portraits, ranks, proving-grounds info, daily quests and version requests.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Record keys that ItemData reads without a ContainsKey check; absent stats are 0.</summary>
		private static readonly string[] ItemStatKeys = { "cost", "damage", "damage+", "damagePercent+", "damagePercentOppEnergy", "shieldingPercent", "recharge", "returnDamage", "rechargeTimesDamageDefended" };

		private int nextItemId;
		private int nextQuestId;

		public static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		private void RegisterHandlers()
		{
			On("version", (s, a) => Send(s, "version", Obj("versionCheck", a.GetUtfString("version") == Seed.ClientVersion)));
			On("gamecenter_loggedin", GameCenterLoggedIn);
			On("shop.get_scrap", (s, a) => SendScrap(s));
			On("shop.info", (s, a) => SendShopInfo(s));
			On("shop.buy_box", BuyBox);
			On("shop.open_box", OpenBox);
			On("shop.scrap_item", ScrapItem);
			On("shop.buy_build_slot", BuyBuildSlot);
			On("shop.real_money_scrap_bought", (s, a) => AddScrap(s, "shop.real_money_scrap_bought", a.GetInt("amount")));
			On("shop.magic_scrap", (s, a) => AddScrap(s, "shop.magic_scrap", 10000));
			On("inventory.item_templates", (s, a) => Send(s, "inventory.item_templates", Obj("itemTemplates", ItemTemplates())));
			On("inventory.get", SendInventory);
			On("inventory.set_build", SetBuild);
			On("inventory.get_current_battle_build", (s, a) => Send(s, "inventory.get_current_battle_build", Obj("build", BuildRecords(s.Player))));
			On("inventory.roll_all", (s, a) => Send(s, "inventory.roll_all", Obj("result", true)));
			On("portraits.get_unlocked_portraits", SendUnlockedPortraits);
			On("portraits.change_portrait", ChangePortrait);
			On("ranks.get_current_rank", (s, a) => Send(s, "ranks.get_current_rank", Obj("rank", Obj("num", s.Player.RankNum, "stars", s.Player.RankStars))));
			On("ranks.get_full_rank_info", (s, a) => Send(s, "ranks.get_full_rank_info", Obj("ranks", RankTable())));
			On("proving_grounds.get_encounters_info", (s, a) => Send(s, "proving_grounds.get_encounters_info", Obj("encountersInfo", Encounters())));
			On("proving_grounds.get_encounters_passed", (s, a) => Send(s, "proving_grounds.get_encounters_passed", Obj("encountersPassed", s.Player.EncountersPassed)));
			On("daily_quest.get_assigned_quests_info", (s, a) => SendQuests(s));
			On("daily_quest.exchange_quest", ExchangeQuest);
			On("daily_quest.claim_reward", ClaimQuestReward);
			// The battle part may replace this one with a fuller arena answer.
			On("arena.get_arena_info", (s, a) => Send(s, "arena.get_arena_info", Obj("inArena", s.Player.InArena)));
		}

		/// <summary>
		/// What the client never asks for but reads after login: templates (ItemsService then asks
		/// for inventory.get), unlocked portraits and the daily quests.
		/// </summary>
		private void PushAfterLogin(Session s)
		{
			Send(s, "inventory.item_templates", Obj("itemTemplates", ItemTemplates()));
			SendUnlockedPortraits(s, null);
			SendQuests(s);
		}

		/// <summary>
		/// An SFSObject from key, value pairs: int, long, short, bool, string, string[],
		/// ISFSObject and ISFSArray values.
		/// </summary>
		public static ISFSObject Obj(params object[] keyValues)
		{
			var o = SFSObject.NewInstance();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				string key = (string)keyValues[i];
				switch (keyValues[i + 1])
				{
					case int v: o.PutInt(key, v); break;
					case long v: o.PutLong(key, v); break;
					case short v: o.PutShort(key, v); break;
					case bool v: o.PutBool(key, v); break;
					case string v: o.PutUtfString(key, v); break;
					case string[] v: o.PutUtfStringArray(key, v); break;
					case ISFSObject v: o.PutSFSObject(key, v); break;
					case ISFSArray v: o.PutSFSArray(key, v); break;
					case null: o.PutNull(key); break;
					default: throw new ArgumentException("Unsupported value for " + key);
				}
			}
			return o;
		}

		private Player NewPlayer(string name)
		{
			var p = new Player
			{
				Name = name,
				Alias = "Scavenger",
				Scrap = Seed.StartingScrap,
				Boxes = Seed.StartingBoxes,
				Portrait = Seed.StartingPortrait,
				RankNum = Seed.StartingRank.Num,
				RankStars = Seed.StartingRank.Stars,
				EncountersPassed = Seed.EncountersPassed,
				ExchangesLeft = Seed.DailyQuests.Exchanges,
				NextQuestUpdate = Now + Seed.DailyQuests.RefreshHours * 3600000L
			};
			p.UnlockedPortraits.AddRange(Seed.UnlockedPortraits);
			foreach (int templateId in Seed.StartingItems)
			{
				p.Items.Add(NewItem(templateId));
			}
			foreach (int templateId in Seed.StartingBuild)
			{
				var item = p.Items.Find(i => i.GetInt("itemId") == templateId && !p.Build.Contains(i.GetUtfString("_id")));
				if (item != null)
				{
					p.Build.Add(item.GetUtfString("_id"));
				}
			}
			foreach (var quest in Seed.DailyQuests.Assigned)
			{
				p.Quests.Add(NewQuest(quest));
			}
			return p;
		}

		private JsonElement Template(int templateId)
		{
			foreach (var t in Seed.ItemTemplates)
			{
				if (t.GetProperty("id").GetInt32() == templateId)
				{
					return t;
				}
			}
			throw new ArgumentException("No item template " + templateId);
		}

		/// <summary>
		/// A new item record of this template: { _id, itemId, version, creationDate, isElite,
		/// the stats (0 when the template has none), statusEffect? }.
		/// </summary>
		public ISFSObject NewItem(int templateId, string id = null)
		{
			var template = Template(templateId);
			var item = Obj("_id", id ?? "item-" + (++nextItemId), "itemId", templateId, "version", 1, "creationDate", Now, "isElite", false);
			foreach (var key in ItemStatKeys)
			{
				item.PutInt(key, 0);
			}
			if (template.TryGetProperty("stats", out var stats))
			{
				var statsObj = Seed.ToSFSObject(stats);
				foreach (var key in statsObj.GetKeys())
				{
					item.Put(key, statsObj.GetData(key));
				}
			}
			if (template.TryGetProperty("statusEffect", out var effect))
			{
				item.PutSFSObject("statusEffect", Seed.ToSFSObject(effect));
			}
			return item;
		}

		public ISFSObject NewRandomItem()
		{
			return NewItem(Seed.ItemTemplates[Random.Next(Seed.ItemTemplates.Count)].GetProperty("id").GetInt32());
		}

		/// <summary>Templates as the client reads them: { id, name, nametype, picture }.</summary>
		private ISFSArray ItemTemplates()
		{
			var arr = SFSArray.NewInstance();
			foreach (var t in Seed.ItemTemplates)
			{
				var template = Seed.ToSFSObject(t);
				template.RemoveElement("stats");
				template.RemoveElement("statusEffect");
				arr.AddSFSObject(template);
			}
			return arr;
		}

		private ISFSArray BuildRecords(Player p)
		{
			var arr = SFSArray.NewInstance();
			foreach (var id in p.Build)
			{
				arr.AddSFSObject(p.FindItem(id));
			}
			return arr;
		}

		private void SendInventory(Session s, ISFSObject args)
		{
			var items = SFSArray.NewInstance();
			s.Player.Items.ForEach(items.AddSFSObject);
			var build = SFSArray.NewInstance();
			s.Player.Build.ForEach(build.AddUtfString);
			Send(s, "inventory.get", Obj("inventory", items, "build", build));
		}

		/// <summary>
		/// Stores { build: [item ids] } when it has as many entries as the player has slots and
		/// each is an owned item, once.
		/// </summary>
		private void SetBuild(Session s, ISFSObject args)
		{
			var build = args.GetSFSArray("build");
			var ids = new List<string>();
			bool ok = build != null && build.Size() == s.Player.Slots;
			for (int i = 0; ok && i < build.Size(); i++)
			{
				string id = build.GetElementAt(i) as string;
				ok = id != null && s.Player.FindItem(id) != null && !ids.Contains(id);
				ids.Add(id);
			}
			if (ok)
			{
				s.Player.Build = ids;
			}
			Send(s, "inventory.set_build", Obj("result", ok));
		}

		public void SendScrap(Session s) => Send(s, "shop.get_scrap", Obj("scrap", s.Player.Scrap));

		public void SendShopInfo(Session s)
		{
			var p = s.Player;
			Seed.BuildSlotPrices.TryGetValue((p.Slots + 1).ToString(), out int nextSlotPrice);
			Send(s, "shop.info", Obj("boxes", p.Boxes, "boxPrice", Seed.BoxPrice, "breakItemEarn", Seed.BreakItemEarn, "nextBuildSlotPrice", nextSlotPrice));
		}

		private void AddScrap(Session s, string cmd, int amount)
		{
			if (amount > 0)
			{
				s.Player.Scrap += amount;
			}
			Send(s, cmd, Obj("result", amount > 0, "scrap", s.Player.Scrap));
			SendScrap(s);
		}

		private void BuyBox(Session s, ISFSObject args)
		{
			var p = s.Player;
			if (p.Scrap < Seed.BoxPrice)
			{
				Send(s, "shop.buy_box", Obj("result", false, "error", "Not enough scrap"));
				return;
			}
			p.Scrap -= Seed.BoxPrice;
			p.Boxes++;
			Send(s, "shop.buy_box", Obj("result", true, "boxes", p.Boxes));
			SendScrap(s);
		}

		private void OpenBox(Session s, ISFSObject args)
		{
			var p = s.Player;
			if (p.Boxes <= 0)
			{
				Send(s, "shop.open_box", Obj("result", false, "error", "No boxes"));
				return;
			}
			p.Boxes--;
			var item = NewRandomItem();
			p.Items.Add(item);
			Send(s, "reward.item", Obj("item", item));
			Send(s, "shop.open_box", Obj("result", true));
			AdvanceQuests(s, 5, 1);
		}

		private void ScrapItem(Session s, ISFSObject args)
		{
			var p = s.Player;
			string id = args.GetUtfString("itemId");
			var item = p.FindItem(id);
			if (item == null || p.Build.Contains(id))
			{
				Send(s, "shop.scrap_item", Obj("result", false, "itemId", id ?? string.Empty));
				return;
			}
			p.Items.Remove(item);
			p.Scrap += Seed.BreakItemEarn;
			Send(s, "shop.scrap_item", Obj("result", true, "itemId", id));
			SendScrap(s);
			AdvanceQuests(s, 2, 1);
		}

		/// <summary>
		/// A new slot comes with a new item equipped in it: reward.bag and reward.item are pushed,
		/// then the answer carries it as newItem.
		/// </summary>
		private void BuyBuildSlot(Session s, ISFSObject args)
		{
			var p = s.Player;
			int price;
			if (p.Slots >= Seed.MaxBuildSlots || !Seed.BuildSlotPrices.TryGetValue((p.Slots + 1).ToString(), out price) || p.Scrap < price)
			{
				Send(s, "shop.buy_build_slot", Obj("result", false));
				return;
			}
			p.Scrap -= price;
			var item = NewRandomItem();
			p.Items.Add(item);
			p.Build.Add(item.GetUtfString("_id"));
			Send(s, "reward.bag", Obj("bagSize", p.Slots));
			Send(s, "reward.item", Obj("item", item));
			Send(s, "shop.buy_build_slot", Obj("result", true, "newItem", item, "bagSize", p.Slots));
			SendScrap(s);
			SendShopInfo(s);
		}

		/// <summary>
		/// A Game Center id that already has a player answers existingAccount true; otherwise the
		/// current player is kept under that id too.
		/// </summary>
		private void GameCenterLoggedIn(Session s, ISFSObject args)
		{
			string gcId = args.GetUtfString("gamecenter_id") ?? string.Empty;
			bool existing = players.TryGetValue(gcId, out var other) && other != s.Player;
			if (!existing && gcId.Length > 0)
			{
				players[gcId] = s.Player;
			}
			Send(s, "gamecenter_loggedin", Obj("existingAccount", existing));
		}

		/// <summary>{ unlockedPortraits: [ [names] ] }: the client reads a string array at index 0.</summary>
		private void SendUnlockedPortraits(Session s, ISFSObject args)
		{
			var arr = SFSArray.NewInstance();
			arr.AddUtfStringArray(s.Player.UnlockedPortraits.ToArray());
			Send(s, "portraits.get_unlocked_portraits", Obj("unlockedPortraits", arr));
		}

		private void ChangePortrait(Session s, ISFSObject args)
		{
			string portrait = args.GetUtfString("portrait");
			bool ok = portrait != null && s.Player.UnlockedPortraits.Contains(portrait);
			if (ok)
			{
				s.Player.Portrait = portrait;
				SetUserVariables(s, Obj("portrait", portrait));
			}
			Send(s, "portraits.change_portrait", Obj("result", ok, "portrait", s.Player.Portrait));
		}

		/// <summary>
		/// Unlocks a portrait and pushes portraits.unlock_portrait; false when already unlocked.
		/// </summary>
		public bool UnlockPortrait(Session s, string portrait)
		{
			if (s.Player.UnlockedPortraits.Contains(portrait))
			{
				return false;
			}
			s.Player.UnlockedPortraits.Add(portrait);
			Send(s, "portraits.unlock_portrait", Obj("portrait", portrait));
			return true;
		}

		private ISFSArray RankTable()
		{
			var arr = SFSArray.NewInstance();
			foreach (var rank in Seed.Ranks)
			{
				arr.AddSFSObject(Obj("num", rank.Num, "stars", rank.Stars));
			}
			return arr;
		}

		/// <summary>
		/// The encounters as sent: seed fields, with an item reward's template id made a record.
		/// </summary>
		public ISFSArray Encounters()
		{
			var arr = SFSArray.NewInstance();
			for (int i = 0; i < Seed.Encounters.Count; i++)
			{
				var encounter = Seed.ToSFSObject(Seed.Encounters[i]);
				if (encounter.ContainsKey("item"))
				{
					encounter.PutSFSObject("item", NewItem(encounter.GetInt("item"), "reward-" + (i + 1)));
				}
				arr.AddSFSObject(encounter);
			}
			return arr;
		}

		private ISFSObject NewQuest(JsonElement json)
		{
			var quest = Seed.ToSFSObject(json);
			quest.PutUtfString("_id", "quest-" + (++nextQuestId));
			return quest;
		}

		/// <summary>The next quest of the seed's pool, or null once the pool is used up.</summary>
		private ISFSObject NextPoolQuest(Player p)
		{
			var pool = Seed.DailyQuests.Pool;
			return p.QuestPoolNext < pool.Count ? NewQuest(pool[p.QuestPoolNext++]) : null;
		}

		private void SendQuests(Session s)
		{
			var p = s.Player;
			if (Now >= p.NextQuestUpdate)
			{
				p.ExchangesLeft = Seed.DailyQuests.Exchanges;
				p.NextQuestUpdate = Now + Seed.DailyQuests.RefreshHours * 3600000L;
			}
			var quests = SFSArray.NewInstance();
			p.Quests.ForEach(quests.AddSFSObject);
			Send(s, "daily_quest.get_assigned_quests_info", Obj("quests", quests, "exchangesLeft", p.ExchangesLeft, "nextUpdateTime", p.NextQuestUpdate));
		}

		/// <summary>
		/// { widget_id, id }: swaps an open, non-starter quest for the pool's next one, then pushes
		/// the quest list, which the game keeps. A refusal answers widget_id -1, which no widget takes.
		/// </summary>
		private void ExchangeQuest(Session s, ISFSObject args)
		{
			var p = s.Player;
			var quest = p.FindQuest(args.GetUtfString("id"));
			var next = quest != null && p.ExchangesLeft > 0 && !quest.GetBool("isStarter") && !quest.GetBool("isComplete") ? NextPoolQuest(p) : null;
			if (next == null)
			{
				Send(s, "daily_quest.exchange_quest", Obj("widget_id", -1, "result", false));
				return;
			}
			p.Quests[p.Quests.IndexOf(quest)] = next;
			p.ExchangesLeft--;
			Send(s, "daily_quest.exchange_quest", Obj("widget_id", args.GetInt("widget_id"), "quest", next, "exchangesLeft", p.ExchangesLeft));
			SendQuests(s);
		}

		/// <summary>
		/// { id } of a complete quest: pays its scrap (reward.scrap, shop.get_scrap) and answers
		/// { id, quest? } with the pool's next quest in its place.
		/// </summary>
		private void ClaimQuestReward(Session s, ISFSObject args)
		{
			var p = s.Player;
			var quest = p.FindQuest(args.GetUtfString("id"));
			if (quest == null || !quest.GetBool("isComplete"))
			{
				Send(s, "daily_quest.claim_reward", Obj("id", string.Empty, "result", false));
				return;
			}
			int index = p.Quests.IndexOf(quest);
			p.Quests.RemoveAt(index);
			p.Scrap += quest.GetInt("scrap");
			Send(s, "reward.scrap", Obj("scrap", quest.GetInt("scrap")));
			SendScrap(s);
			var answer = Obj("id", quest.GetUtfString("_id"), "result", true);
			var next = NextPoolQuest(p);
			if (next != null)
			{
				p.Quests.Insert(index, next);
				answer.PutSFSObject("quest", next);
			}
			Send(s, "daily_quest.claim_reward", answer);
		}

		/// <summary>
		/// Adds progress to the open quests of this questId, pushing daily_quest.update_progress
		/// (for quests with a progress bar) and daily_quest.complete_quest at the goal.
		/// </summary>
		public void AdvanceQuests(Session s, int questId, int amount)
		{
			foreach (var quest in s.Player.Quests)
			{
				if (quest.GetInt("questId") != questId || quest.GetBool("isComplete"))
				{
					continue;
				}
				int progress = Math.Min(quest.GetInt("progress") + amount, quest.GetInt("progressGoal"));
				string id = quest.GetUtfString("_id");
				if (quest.ContainsKey("progress"))
				{
					quest.PutInt("progress", progress);
					Send(s, "daily_quest.update_progress", Obj("id", id, "progress", progress));
				}
				if (progress >= quest.GetInt("progressGoal"))
				{
					quest.PutBool("isComplete", true);
					Send(s, "daily_quest.complete_quest", Obj("id", id));
				}
			}
		}
	}
}
