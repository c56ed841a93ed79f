/*
 * Covers daily quests and the reward sequence: listing, claiming and exchanging quests; showing
 * pushed rewards one tap at a time; the quest-complete notice; and box-opening progress. Server
 * pushes are faked with game.Push and O, which builds an SFSObject from alternating keys and
 * values. Results are checked both in the UI and on the server's player record.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Sfs2X.Entities.Data;

// Seed quests: 1 First Blood (150, complete, starter), 2 Scrapper, 5 Box Opener; pool: Proving Ground, Arena Regular...
public class QuestsAndRewardsTests
{
	static ISFSObject O(params object[] keyValues)
	{
		return GameServer.Server.Obj(keyValues);
	}

	/// <summary>
	/// Returns the Show triggers set on the widget's animator; each reward panel adds one, and the
	/// set keeps growing across reward runs.
	/// </summary>
	static string[] RewardsShown(RewardsWidget rewards)
	{
		return rewards.GetComponent<Animator>().TriggersSet.Where(t => t.StartsWith("Show")).ToArray();
	}

	[Fact]
	public void DailyQuestsListClaimAndOneExchangeADay()
	{
		using (var game = new GameRun().LoginPastTips())
		{
			game.Tap("RankWidget");
			Assert.True(game.Until(() => Engine.FindByPath("Quest3/Title") != null && game.Text("Quest3/Title") != ""), "quests not shown");
			Assert.Equal(new[] { "First Blood", "Scrapper", "Box Opener" }, new[] { 1, 2, 3 }.Select(i => game.Text("Quest" + i + "/Title")));
			Assert.Equal("150", game.Text("Quest1/Reward"));
			// The first quest is already complete, so it offers a reward button and no delete
			// button.
			Assert.Null(Engine.FindByPath("Quest1/DeleteButton"));

			game.Tap("Quest1/RewardButton");
			var rewards = game.Get<RewardsWidget>();
			Assert.True(game.Until(() => RewardsShown(rewards).Length == 1), "reward not shown");
			Assert.Equal("ShowScrapReward", RewardsShown(rewards)[0]);
			Assert.Equal("150", game.Text("ScrapReward/details"));
			// Claiming First Blood's 150 scrap takes the server from 3500 to 3650 and replaces the
			// quest with Proving Ground from the pool.
			Assert.Equal(3650, game.OnServer(p => p.Scrap));
			Assert.Equal("Proving Ground", game.OnServer(p => p.Quests[0].GetUtfString("title")));
			Assert.Equal("Proving Ground", game.Text("Quest1/Title"));
			game.Tap("RewardsBackground");
			Assert.True(game.Until(() => rewards.RewardsFinishedCalled));

			// Exchanging Scrapper needs a confirm. It brings in Arena Regular and uses the day's
			// only exchange, so every delete button disappears.
			game.Tap("Quest2/DeleteButton");
			game.Tap("Popup/OkButton");
			Assert.True(game.Until(() => game.Text("Quest2/Title") == "Arena Regular"), "quest not exchanged");
			Assert.Equal("Arena Regular", game.OnServer(p => p.Quests[1].GetUtfString("title")));
			Assert.Equal(0, game.OnServer(p => p.ExchangesLeft));
			Assert.All(new[] { 1, 2, 3 }, i => Assert.Null(Engine.FindByPath("Quest" + i + "/DeleteButton")));

			// After the scene reloads, the exchanged quest is kept and the exchange is still
			// spent.
			game.Load("MainScene");
			game.Tap("RankWidget");
			Assert.True(game.Until(() => Engine.FindByPath("Quest3/Title") != null && game.Text("Quest3/Title") != ""), "quests not shown again");
			Assert.Equal("Arena Regular", game.Text("Quest2/Title"));
			Assert.All(new[] { 1, 2, 3 }, i => Assert.Null(Engine.FindByPath("Quest" + i + "/DeleteButton")));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void RewardsAreShownOneByOneUntilFinishedAndNoRewardFinishesAtOnce()
	{
		using (var game = new GameRun().LoginPastTips())
		{
			var rewards = game.Get<RewardsWidget>();
			int finished = 0;
			rewards.RewardsFinished += () => finished++;
			var item = game.GameServer.NewItem(101);
			// ShowRewards opens the widget before the four reward pushes; each tap on the
			// background moves on to the next queued reward.
			rewards.ShowRewards();
			game.Push("reward.bag", O("bagSize", 4));
			game.Push("reward.scrap", O("scrap", 250));
			game.Push("reward.portrait", O("portrait", "mike"));
			game.Push("reward.item", O("item", item));
			game.Run(0.5f);

			Assert.Equal(new[] { "ShowBagReward" }, RewardsShown(rewards));
			// A bag of size 4 shows the Bag4 sprite and not Bag3.
			Assert.Equal(BagsInfo.Bags[4].Name, game.Text("BagReward/details"));
			Assert.NotNull(Engine.FindByPath("BagReward/BagSprites/Bag4"));
			Assert.Null(Engine.FindByPath("BagReward/BagSprites/Bag3"));
			game.Tap("RewardsBackground");
			Assert.Equal("250", game.Text("ScrapReward/details"));
			game.Tap("RewardsBackground");
			Assert.Equal("mike", game.Find("PortraitReward/icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
			game.Tap("RewardsBackground");
			Assert.Equal("Spiked Shield", game.Text("ItemReward/details"));
			// Showing the item reward also adds the item to the client's own items.
			Assert.Contains(Singleton<ItemsService>.Instance.OwnItems, i => i.ID == item.GetUtfString("_id"));
			// RewardsFinished has not fired while the last reward is still on screen.
			Assert.Equal(0, finished);
			Assert.Equal(new[] { "ShowBagReward", "ShowScrapReward", "ShowPortraitReward", "ShowItemReward" }, RewardsShown(rewards));

			game.Tap("RewardsBackground");
			Assert.True(game.Until(() => finished == 1));
			// The final tap finishes the run exactly once and removes the background.
			Assert.Null(Engine.FindByPath("RewardsBackground"));

			rewards.ShowRewards();
			// A no_reward push finishes at once without a new Show trigger, so the count stays at
			// 4.
			game.Push("reward.no_reward", O());
			Assert.True(game.Until(() => finished == 2), "no_reward did not finish");
			Assert.Null(Engine.FindByPath("RewardsBackground"));
			Assert.Equal(4, RewardsShown(rewards).Length);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void AQuestCompletedWhileTheNoticesPauseIsShownOnce()
	{
		using (var game = new GameRun().LoginPastTips())
		{
			var ids = game.OnServer(p => p.Quests.Select(q => q.GetUtfString("_id")).ToArray());
			var notice = game.Get<QuestCompleteWidget>().Description;
			// Completes the second quest and waits up to 6 seconds each for the notice to appear
			// and then to go.
			game.Push("daily_quest.complete_quest", O("id", ids[1]));
			Assert.True(game.Until(() => notice.IsShown, 6f), "no complete notice");
			Assert.True(game.Until(() => !notice.IsShown, 6f), "the notice stays");
			game.Push("daily_quest.complete_quest", O("id", ids[2]));
			int appearances = 0;
			bool shown = false;
			// Samples the notice every 0.1 s for 12 s and counts only the samples where it turns
			// from hidden to shown.
			for (int i = 0; i < 120; i++)
			{
				game.Run(0.1f);
				if (notice.gameObject.activeSelf && !shown)
				{
					appearances++;
				}
				shown = notice.gameObject.activeSelf;
			}
			// The completion pushed during the notice's pause must appear exactly once.
			Assert.Equal(1, appearances);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void OpeningBoxesShowsTheBoxQuestsProgressItsNoticeAndLetsItBeClaimed()
	{
		using (var game = new GameRun().LoginPastTips())
		{
			var rewards = game.Get<RewardsWidget>();
			game.Tap("RankWidget");
			// Box Opener needs two boxes and starts at 0/2; the seed holds one box, so a second is
			// bought later.
			Assert.True(game.Until(() => Engine.FindByPath("Quest3/Progress/TxtProgress") != null && game.Text("Quest3/Progress/TxtProgress") == "0/2"));
			game.Tap("ShopButton");
			game.Tap("OpenBoxButton");
			Assert.True(game.Until(() => RewardsShown(rewards).Length == 1));
			game.Tap("RewardsBackground");
			Assert.Equal(1, game.OnServer(p => p.Quests[2].GetInt("progress")));
			Assert.Equal("1/2", game.Text("Quest3/Progress/TxtProgress"));

			game.Tap("BuyBoxButton");
			game.Run(0.5f);
			game.Tap("OpenBoxButton");
			Assert.True(game.Until(() => RewardsShown(rewards).Length == 2));
			game.Tap("RewardsBackground");
			Assert.True(game.Until(() => game.Find("QuestComplete/Description/DescriptionText").GetComponent<UnityEngine.UI.Text>().text == "Open 2 item boxes", 6f), "no complete notice");
			game.Tap("RankWidget");
			Assert.Equal("complete", game.Text("Quest3/Progress/TxtProgress"));
			game.Tap("Quest3/RewardButton");
			// The 3250 is the 3000 left after the 500 box plus the quest's 250 reward.
			Assert.True(game.Until(() => game.OnServer(p => p.Scrap) == 3250), "box quest not claimed");
			game.AssertNoExceptions();
		}
	}

}
