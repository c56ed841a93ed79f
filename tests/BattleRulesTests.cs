/*
 * Drives a PvP battle by pushing resolved rounds straight to the game room, then checks the slot
 * rules the client enforces between rounds: cooldowns, magazines that need a reload play, Disable
 * and Empower with their durations, and items whose uses run out. After each PushRound call the
 * test reads the slot frames, hero widgets and status effect sprites. AssertRefused checks that a
 * blocked slot sends nothing to the server.
 */
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;
using static GameServer.Server;

// Round rules in a PvP battle whose bot never plays: rounds pushed to the game room as the server sends them.
// Seed: Hot Cell (250) cooldown 2, Empower 50% 2 rounds; pistol (3) 3 bullets; socks (300) 2 uses; Disable 2 rounds.
public class BattleRulesTests
{
	/// <summary>
	/// Item index that round data and game.play requests use for a side that plays nothing;
	/// AssertRefused leaves these skips out of its count.
	/// </summary>
	const int NoPlay = -100;

	static BattleBuildItemFrame Slot(GameRun game, int n) => game.Get<BattleBuildWidget>().Slots[n - 1];

	static bool Draggable(BattleBuildItemFrame slot) => slot.GetComponent<DraggableItemFrame>().IsInteractable;

	/// <summary>A blocked slot's drag: nothing reaches the server, the slot shakes its mark.</summary>
	static void AssertRefused(GameRun game, int n, string mark)
	{
		// Only real plays are counted, so a skip request sent during the drag cannot make the
		// before and after counts differ.
		int Plays() => game.Watch().Requests("game.play").Count(p => p != "{itemIndex:-100}");
		int plays = Plays();
		game.Type("drag Slot" + n + " BattleField");
		Assert.Equal(plays, Plays());
		Assert.NotEqual(Vector3.one, game.Find("Slot" + n + "/" + mark + "/Icon").transform.localScale);
	}

	[Fact]
	public void AnItemsCooldownBlocksItsSlotForItsRoundsAndAMagazineReloadsBeforeItFires()
	{
		using (var game = new GameRun())
		{
			game.Watch(600000);
			var resolver = game.LoginPastTips().Equip(250, 3).EnterPvpBattle();
			string me = resolver.OwnName, opp = game.Watch().OppName;
			var (cell, pistol) = (Slot(game, 4), Slot(game, 5));
			Assert.Equal("0", pistol.Bullets.StatText.text);
			Assert.True(pistol.Reload.GetBool("Empty"));
			Assert.True(Draggable(pistol), "an empty magazine is played to reload");

			// The own side plays index 3 (Slot4's cell, since Slot takes 1-based numbers) and the
			// opponent plays nothing; the cell's cooldown of 2 starts with this round.
			game.PushRound(3, NoPlay, Obj("name", "RechargeCommand", "from", me, "target", me, "energyIncrease", 25));
			Assert.Equal((2, "2", true), (cell.Cooldown, cell.CooldownText.text, game.Shown("Slot4/CooldownImage")));
			AssertRefused(game, 4, "CooldownImage");

			// The pistol at index 4 is played with an empty magazine, so it only reloads: 0
			// bullets become 3, the opponent keeps 100 health, and the cell's cooldown drops from
			// 2 to 1.
			game.PushRound(4, NoPlay, Obj("name", "CostCommand", "target", me, "energyCost", 15));
			Assert.Equal(("3", 100), (pistol.Bullets.StatText.text, resolver.OppHeroWidget.GetHealth()));
			Assert.Equal((true, false, 1), (pistol.Reload.TriggersSet.Contains("Reload"), pistol.Reload.GetBool("Empty"), cell.Cooldown));
			AssertRefused(game, 4, "CooldownImage");

			// The next pistol play fires: 3 bullets become 2, 14 damage takes the opponent from
			// 100 to 86, and the cell's cooldown reaches 0, so its slot takes drags again.
			game.PushRound(4, NoPlay, Obj("name", "CostCommand", "target", me, "energyCost", 15), Obj("name", "DamageCommand", "from", me, "target", opp, "damage", 14));
			Assert.Equal(("2", 86), (pistol.Bullets.StatText.text, resolver.OppHeroWidget.GetHealth()));
			Assert.Equal((0, false, true), (cell.Cooldown, game.Shown("Slot4/CooldownImage"), Draggable(cell)));
			game.AssertNoExceptions();
		}
	}

	[Fact]
	public void DisableBlocksTheSlotsItNamesAndEmpowerBoostsWeaponsUntilBothWearOffWhileAnItemsUsesRunOut()
	{
		using (var game = new GameRun())
		{
			var watch = game.Watch(600000);
			var resolver = game.LoginPastTips().Equip(250, 300).EnterPvpBattle();
			string me = resolver.OwnName, opp = watch.OppName;
			var (knife, shield, battery, socks) = (Slot(game, 1), Slot(game, 2), Slot(game, 3), Slot(game, 5));

			// Both sides play index 3. The opponent's Disable names slot indices 0 and 1, the
			// knife and the shield; the own Empower adds 50 percent. Both last two rounds.
			game.PushRound(3, 3,
				AddEffect(opp, me, Obj("name", "Disable", "duration", 2, "value", 2, "disabledItems", IntArray(0, 1))),
				AddEffect(me, me, Obj("name", "Empower", "duration", 2, "value", 50)));
			var effects = resolver.OwnHeroWidget.StatusEffectWidget;
			string Shown() => string.Join(",", effects.GetComponentsInChildren<StatusEffectSprite>().Select(s => s.SpriteEffectName + s.DurationText.text).OrderBy(s => s));
			Assert.Equal("Disable2,Empower2", Shown());
			Assert.Equal((true, true, false), (knife.Disabled, shield.Disabled, battery.Disabled));
			AssertRefused(game, 1, "DisabledImage");
			Assert.True(Draggable(battery));
			// Empower shows on the weapon alone: the knife reads 15 here and 10 once the effect
			// wears off, while the battery's frame gets no highlight.
			Assert.Equal(("15", "15"), (knife.Damage.StatText.text, battery.Recharge.StatText.text));
			Assert.Equal((true, false), (game.Shown("Slot1/HighlightFrame"), game.Shown("Slot3/HighlightFrame")));

			game.PushRound(4, NoPlay);
			Assert.Equal("Disable1,Empower1", Shown());
			// The socks at index 4 are played, so their 2 uses drop to 1 while both effects count
			// down to 1.
			Assert.Equal(("1", false), (socks.Bullets.StatText.text, socks.Disabled));
			Assert.True(knife.Disabled && shield.Disabled);
			Assert.Equal("15", knife.Damage.StatText.text);

			game.PushRound(4, NoPlay);
			// The test polls until the expired sprites are gone, so their removal may take frames
			// after the round is pushed.
			game.Await(() => Shown() == "", "the effects stay: " + Shown());
			Assert.Equal((false, false), (knife.Disabled, shield.Disabled));
			Assert.Equal(("0", true), (socks.Bullets.StatText.text, socks.Disabled));
			AssertRefused(game, 5, "DisabledImage");
			Assert.Equal(("10", false), (knife.Damage.StatText.text, game.Shown("Slot1/HighlightFrame")));
			game.Type("drag Slot1 BattleField");
			Assert.Equal("{itemIndex:0}", watch.Requests("game.play").Last());
			game.AssertNoExceptions();
		}
	}

	/// <summary>
	/// Builds the int SFSArray used for the Disable effect's disabledItems field.
	/// </summary>
	static ISFSArray IntArray(params int[] values)
	{
		var array = SFSArray.NewInstance();
		System.Array.ForEach(values, array.AddInt);
		return array;
	}

	static ISFSObject AddEffect(string from, string target, ISFSObject effect)
	{
		return Obj("name", "StatusEffectCommand", "from", from, "target", target, "type", "Add", "statusEffect", effect);
	}
}
