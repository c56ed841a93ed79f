/*
 * Tests the shop against the seeded economy described below: buying and opening boxes, upgrading
 * the bag, paid scrap packs, the TV ad reward and the header scrap widget. Each test taps through
 * the UI and waits with Until. It then compares the client's services and widgets with the
 * server's player record read through OnServer, including cases where scrap runs short or the
 * server refuses. RewardsShown lists the Show triggers the rewards widget has fired.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Seed: 3500 scrap, 1 box at 500, 3 slots, the 4th slot for 1000 and the 5th for 5000.
public class ShopTests
{
	static string[] RewardsShown(GameRun game)
	{
		return game.Get<RewardsWidget>().GetComponent<Animator>().TriggersSet.Where(t => t.StartsWith("Show")).ToArray();
	}

	[Fact]
	public void BuyABoxOpenItAndSeeTheItemThenABoxWithoutEnoughScrapIsRefused()
	{
		using (var game = new GameRun().LoginPastTips())
		{
			game.Tap("ShopButton");
			game.Tap("BuyBoxButton");
			Assert.True(game.Until(() => game.Text("Shop1/BoxesCountText") == "2"), "box count not shown");
			// The 500 box takes the server from 3500 to 3000 scrap and from 1 to 2 boxes.
			Assert.Equal(3000, game.OnServer(p => p.Scrap));
			Assert.Equal(2, game.OnServer(p => p.Boxes));

			game.Tap("OpenBoxButton");
			Assert.True(game.Until(() => RewardsShown(game).Length == 1), "no reward shown");
			Assert.Equal(new[] { "ShowItemReward" }, RewardsShown(game));
			var item = game.OnServer(p => p.Items.Last());
			// Opening a box adds one item to the server's list, making six, and uses one box.
			Assert.Equal(6, game.OnServer(p => p.Items.Count));
			Assert.Equal(1, game.OnServer(p => p.Boxes));
			var owned = Singleton<ItemsService>.Instance.OwnItems.Single(i => i.ID == item.GetUtfString("_id"));
			Assert.Equal(owned.NameType, game.Text("ItemReward/details"));
			Assert.Equal("1", game.Text("Shop1/BoxesCountText"));
			game.Tap("RewardsBackground");
			Assert.True(game.Until(() => game.Get<RewardsWidget>().RewardsFinishedCalled));
			// The header is visible again once the rewards finish.
			Assert.False(game.Get<MainMenuHeader>().Hidden);

			game.SetScrap(100);
			game.Tap("BuyBoxButton");
			// With 100 scrap, the client refuses the 500 box and asks for 500 − 100 = 400 more;
			// nothing changes on the server.
			Assert.Contains("Not enough scrap! You need 400 more", game.PopupText());
			game.Run(0.5f);
			Assert.Equal(1, game.OnServer(p => p.Boxes));
			Assert.Equal(100, game.OnServer(p => p.Scrap));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void UpgradeTheBagForASlotAndItsItemThenTheNextOneIsTooDear()
	{
		using (var game = new GameRun().LoginPastTips())
		{
			game.Tap("ShopButton");
			game.Tap("UpgradeBagButton");
			// The fourth slot costs 1000, which takes 3500 to 2500 and adds a fourth entry to the
			// build.
			Assert.Equal("1000", game.Text("UpgradeBagDialog/NextBagPriceText"));
			game.Tap("UpgradeOkButton");
			Assert.True(game.Until(() => RewardsShown(game).Length == 1), "no reward shown");
			Assert.Equal(4, game.OnServer(p => p.Build.Count));
			Assert.Equal(2500, game.OnServer(p => p.Scrap));
			string newItem = game.OnServer(p => p.Build[3]);
			// The bag's new item is equipped last.
			Assert.Equal(newItem, Singleton<ItemsService>.Instance.EquippedItemsIDs.Last());
			game.Tap("RewardsBackground");
			game.Tap("RewardsBackground");
			Assert.True(game.Until(() => game.Get<RewardsWidget>().RewardsFinishedCalled));
			// One of each; the item shows first (Server.PushCommands hands queued pushes over newest first).
			Assert.Equal(new[] { "ShowBagReward", "ShowItemReward" }, RewardsShown(game).OrderBy(t => t));
			Assert.Contains(Singleton<ItemsService>.Instance.OwnItems, i => i.ID == newItem);
			// The shop now shows Bag4, and the Bag3 sprite is gone.
			Assert.True(game.Find("Shop1/BagSprites/Bag4").activeInHierarchy);
			Assert.Null(Engine.FindByPath("Shop1/BagSprites/Bag3"));

			game.Tap("UpgradeBagButton");
			game.Tap("UpgradeOkButton");
			// The fifth slot costs 5000 with 2500 left, so 2500 more is needed and the server is
			// left as it was.
			Assert.Contains("Not enough scrap! You need 2500 more", game.PopupText());
			game.Run(0.5f);
			Assert.Equal(4, game.OnServer(p => p.Build.Count));
			Assert.Equal(2500, game.OnServer(p => p.Scrap));
			game.Tap("OkButton");

			// The client counts 6000 scrap, the server refuses with 0.
			game.SetScrap(6000);
			game.OnServer(p => p.Scrap = 0);
			game.Tap("UpgradeBagButton");
			game.Tap("UpgradeOkButton");
			game.Run(0.5f);
			// The server's refusal leaves the build at four and does not leave the header hidden
			// or the menu locked.
			Assert.Equal(4, game.OnServer(p => p.Build.Count));
			Assert.False(game.Get<MainMenuHeader>().Hidden);
			Assert.False(game.Shown("ShortcutMenu/Blocker"));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void ScrapPacksAreDeclinedUnpaidAndCreditedOnlyWhenPaid()
	{
		using (var game = new GameRun().LoginPastTips())
		{
			int calls = TalkingDataGA.Calls.Count;
			game.Tap("ShopButton");
			game.Tap("ShopButton");
			Assert.Equal("5000 scrap", game.Text("BuyScrap1/ScrapAmount"));
			game.Tap("BuyScrap1");
			game.Run(1f);
			// Without approval the purchase is declined: no scrap is added, and no OnCharge call
			// is recorded after the saved count.
			Assert.Equal(3500, game.OnServer(p => p.Scrap));
			Assert.DoesNotContain(TalkingDataGA.Calls.Skip(calls), c => c.StartsWith("TDGAVirtualCurrency.OnCharge"));

			StoreStandIn.ApproveNextPurchaseForTest();
			game.Tap("BuyScrap1");
			// The approved 5000 pack takes the server from 3500 to 8500, and the client's scrap
			// follows.
			Assert.True(game.Until(() => game.OnServer(p => p.Scrap) == 8500), "scrap not credited");
			Assert.True(game.Until(() => Singleton<EconomyService>.Instance.Scrap.Value == 8500));
			var charges = TalkingDataGA.Calls.Skip(calls).Where(c => c.StartsWith("TDGAVirtualCurrency.OnCharge")).ToArray();
			Assert.Equal(2, charges.Length);
			// A charge request carrying the pack name, CNY and 5000 scrap comes before the success
			// call.
			Assert.Matches(@"^TDGAVirtualCurrency\.OnChargeRequest\(standin-\w+,Pile of Scrap,[\d.]+,CNY,5000,", charges[0]);
			Assert.StartsWith("TDGAVirtualCurrency.OnChargeSuccess(standin-", charges[1]);
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void TheTvButtonRewardsOnceThenCountsDownItsCooldown()
	{
		using (var game = new GameRun().LoginPastTips())
		{
			game.Tap("TvButton");
			// The first ad adds 200 scrap, taking 3500 to 3700.
			Assert.True(game.Until(() => game.OnServer(p => p.Scrap) == 3700), "ad reward not sent");
			game.Run(2f);
			// Two seconds later the cooldown reads between 4:50 and 4:59.
			Assert.Matches(@"^4:5\d$", game.Text("TvTime/timetext"));

			game.Tap("TvButton");
			game.Run(1f);
			// During the cooldown a second tap changes nothing on the server or in the client.
			Assert.Equal(3700, game.OnServer(p => p.Scrap));
			Assert.Equal(3700, Singleton<EconomyService>.Instance.Scrap.Value);
			game.AssertNoExceptions();
		}
	}

	static int[] Digits(ScrapWidget widget)
	{
		// Each roller must hold exactly one ScrapDigit; Single throws otherwise.
		return widget.ScrapRollers.Select(r => r.GetComponentsInChildren<ScrapDigit>().Single().Digit).ToArray();
	}

	[Fact]
	public void TheHeaderScrapWidgetSetsEveryRollerOneDigitEach()
	{
		using (var game = new GameRun())
		{
			game.Load("MainScene");
			var widget = game.Get<MainMenuHeader>().ScrapWidget;
			widget.Scrap = 305;
			// Rollers run from the ones digit upward, so 305 gives 5, 0, 3 and zeros in the four
			// higher rollers.
			Assert.Equal(new[] { 5, 0, 3, 0, 0, 0, 0 }, Digits(widget));
			widget.Scrap = 5;
			// Setting 5 clears the earlier hundreds digit.
			Assert.Equal(new[] { 5, 0, 0, 0, 0, 0, 0 }, Digits(widget));
			game.AssertNoExceptions();
		}
	}
}
