/*
 * Tests the inventory scene: equipping items into build slots, swapping, scrapping, buying a bag
 * slot, and the save checks for a missing weapon or battery, each compared with the player record
 * on the test server. OpenInventory logs in past the tips and waits for the first item row. Equip
 * taps the category, the row's equip button and then the target slot. Id finds a row's instance ID
 * by its template id.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Seed: items knife(1), rifle(5), shield(100), battery(200), grenade(300); build [knife, shield, battery] in 3 of 8 slots.
public class InventoryTests
{
	static GameRun OpenInventory(GameRun game)
	{
		game.LoginPastTips();
		game.Tap("InventoryBuilding");
		// The first InventoryItem clone under the weapons scroll view marks the scene as loaded;
		// 0.3 more is then run before the test goes on.
		Assert.True(game.Until(() => Engine.FindByPath("WeaponsScrollView/InventoryItem(Clone)") != null), "NewInventoryScene not loaded");
		game.Run(0.3f);
		return game;
	}

	/// <summary>The category button, the row's equip button, then the slot.</summary>
	static void Equip(GameRun game, string category, int templateId, string slot)
	{
		game.Tap("Categories/" + category);
		game.TapChild(PlayerSteps.Row(templateId), "ScrollContent/EquipButton");
		game.Tap(slot);
	}

	static string Id(int templateId)
	{
		return PlayerSteps.Row(templateId).ItemData.ID;
	}

	[Fact]
	public void EquipIsStoredOnTheServerAndSavingWithoutAWeaponAsksFirst()
	{
		using (var game = OpenInventory(new GameRun()))
		{
			string rifle = Id(5), grenade = Id(300), shield = Id(100), battery = Id(200);
			// The rifle replaces the knife in Slot1: the build keeps its 3 entries and only the
			// rifle's row is equipped.
			Equip(game, "Weapons", 5, "Slot1");
			Assert.True(game.Until(() => game.OnServer(p => p.Build[0]) == rifle), "set_build not stored");
			Assert.Equal(3, game.OnServer(p => p.Build.Count));
			Assert.True(PlayerSteps.Row(5).IsEquipped);
			Assert.False(PlayerSteps.Row(1).IsEquipped);

			// With the grenade in Slot1 no weapon is left, so saving asks about a weapon; the
			// battery is still equipped and is not named.
			Equip(game, "Grenades", 300, "Slot1");
			Assert.True(game.Until(() => game.OnServer(p => p.Build[0]) == grenade));
			game.Tap("SaveButton");
			Assert.Contains("a weapon", game.Text("Popup/Message"));
			Assert.DoesNotContain("battery", game.Text("Popup/Message"));
			game.Tap("Popup/CancelButton");
			game.Run(1f);
			Assert.NotNull(game.Get<NewInventory>());

			Equip(game, "Weapons", 5, "Slot1");
			game.Tap("SaveButton");
			Assert.True(game.Until(() => game.Get<SceneManager>() != null && game.Get<SceneManager>().State == MainSceneState.Inventory), "not back on the main menu's inventory screen");
			Assert.Null(game.PopupText());
			Assert.Equal(new[] { rifle, shield, battery }, game.OnServer(p => p.Build.ToArray()));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void ScrapOnlyUnequippedItemsAndALockedSlotOffersTheBag()
	{
		using (var game = OpenInventory(new GameRun()))
		{
			string rifle = Id(5);
			game.TapChild(PlayerSteps.Row(1), "ScrollContent/ScrapButton");
			// The knife is in the build, so scrapping it is refused.
			Assert.Contains("You cannot recycle equipped items!", game.PopupText());
			game.Tap("Popup/OkButton");
			game.Run(0.5f);

			game.TapChild(PlayerSteps.Row(5), "ScrollContent/ScrapButton");
			Assert.Contains("Do you want to recycle this item for <color=#ffc547ff>250 Scrap", game.PopupText());
			int calls = TalkingDataGA.Calls.Count;
			game.Tap("Popup/OkButton");
			Assert.True(game.Until(() => game.OnServer(p => p.FindItem(rifle)) == null), "rifle not scrapped on the server");
			// Scrapping the rifle raises the server's scrap by 250, from 3500 to 3750, cuts the
			// items from 5 to 4, and adds a 250 reward to the analytics calls made after the count
			// taken before.
			Assert.Equal(3750, game.OnServer(p => p.Scrap));
			Assert.True(game.Until(() => TalkingDataGA.Calls.Skip(calls).Contains("TDGAVirtualCurrency.OnReward(250,回收奖励)")), "no analytics reward of 250");
			Assert.Equal(4, game.OnServer(p => p.Items.Count));
			game.Run(0.5f);
			Assert.DoesNotContain(game.Get<NewInventory>().GetComponentsInChildren<InventoryItem>(true), i => i.ItemData.ItemId == 5);
			Assert.DoesNotContain(Singleton<ItemsService>.Instance.OwnItems, i => i.ID == rifle);

			// Slot6 is locked. Buying from it unlocks the next slot in order, Slot4, as the build
			// grows from 3 to 4 entries, and costs 1000 scrap, 3750 to 2750.
			game.Tap("Slot6");
			Assert.Equal("1000", game.Text("UpgradeBagDialog/NextBagPriceText"));
			game.Tap("UpgradeOkButton");
			Assert.True(game.Until(() => game.OnServer(p => p.Build.Count) == 4), "slot not bought");
			Assert.Equal(2750, game.OnServer(p => p.Scrap));
			Assert.True(game.Until(() => Engine.FindByPath("RewardsBackground") != null));
			// Reward screens are tapped away one at a time until none is left.
			while (Engine.FindByPath("RewardsBackground") != null)
			{
				game.Tap("RewardsBackground");
				game.Run(0.5f);
			}
			Assert.False(game.Find("Slot4").GetComponent<ItemFrame>().Locked);
			Assert.True(game.Find("Slot5").GetComponent<ItemFrame>().Locked);
			Assert.Equal(game.OnServer(p => p.Build[3]), game.Find("Slot4").GetComponent<ItemFrame>().ItemData.ID);

			game.Tap("Slot5");
			// The next slot costs 5000, more than the 2750 left, so only the refusal popup shows
			// and no bag dialog opens.
			Assert.Contains("The price to add another slot is <color=#ffc547ff>5000 Scrap</color>.Unfortunately you don't have enough", game.PopupText());
			Assert.Null(Engine.FindByPath("UpgradeBagDialog"));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void EquippingAnEquippedItemOnAnotherSlotSwapsTheTwo()
	{
		using (var game = OpenInventory(new GameRun()))
		{
			string knife = Id(1), shield = Id(100), battery = Id(200);
			// The equipped knife goes into Slot3, and the battery that was there moves to the
			// knife's old Slot1, on the server, in ItemsService and in the frames.
			Equip(game, "Weapons", 1, "Slot3");
			Assert.True(game.Until(() => game.OnServer(p => p.Build[2]) == knife), "swap not stored");
			Assert.Equal(new[] { battery, shield, knife }, game.OnServer(p => p.Build.ToArray()));
			Assert.Equal(new[] { battery, shield, knife }, Singleton<ItemsService>.Instance.EquippedItemsIDs);
			Assert.Equal(battery, game.Find("Slot1").GetComponent<ItemFrame>().ItemData.ID);
			Assert.Equal(knife, game.Find("Slot3").GetComponent<ItemFrame>().ItemData.ID);
			Assert.All(new[] { 1, 100, 200 }, t => Assert.True(PlayerSteps.Row(t).IsEquipped));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void SavingWarnsOfAMissingBatteryOrBothAndConfirmingSavesAnyway()
	{
		using (var game = new GameRun())
		{
			// Shield 101 joins the seed's starting items before login, so it can be equipped
			// below.
			game.GameServer.Seed.StartingItems.Add(101);
			OpenInventory(game);
			// The grenade replaces the battery in Slot3, leaving a weapon but no battery or
			// generator.
			Equip(game, "Grenades", 300, "Slot3");
			game.Tap("SaveButton");
			Assert.Contains("a battery or generator", game.Text("Popup/Message"));
			Assert.DoesNotContain("a weapon", game.Text("Popup/Message"));
			game.Tap("Popup/CancelButton");
			game.Run(0.5f);

			// Shield 101 then replaces the knife, so both are missing; OK saves anyway, giving the
			// template ids 101, 100 and 300.
			Equip(game, "Shields", 101, "Slot1");
			game.Tap("SaveButton");
			Assert.Contains("a weapon</color> and <color=#ffc547ff>a battery or generator", game.Text("Popup/Message"));
			game.Tap("Popup/OkButton");
			Assert.True(game.Until(() => game.Get<SceneManager>() != null && game.Get<SceneManager>().State == MainSceneState.Inventory), "not saved and left");
			Assert.Equal(new[] { 101, 100, 300 }, game.OnServer(p => p.Build.Select(id => p.FindItem(id).GetInt("itemId")).ToArray()));
			game.AssertNoExceptions();
		}
	}
}
