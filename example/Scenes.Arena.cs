// The start's scene builder: ProvingGroundsScene (the encounter ladder) and ArenaScene (the arena run).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The ladder ("Encounter1".."Encounter8", a tap selects one), the rewards preview ("ScrapReward",
		/// "PortraitReward", "ItemReward" open their details), "FightButton", "BackButton" and the overlay.
		/// </summary>
		static partial void BuildProvingGroundsScene()
		{
			Share(Go("ProvingGroundsSounds").AddComponent<ProvingGroundsSounds>());
			// Built before the screen: each EncounterState's Start hides its marks, so it must run before
			// the screen's Start marks the progress.
			var ladder = Add<EncounterLadder>(canvas, "EncounterLadder");
			ladder.encounters = Enumerable.Range(0, 8).Select(i =>
			{
				var encounter = Btn(ladder.transform, "Encounter" + (i + 1), () => ladder.OnEncounterClick(i));
				encounter.transform.localPosition = new Vector3(0f, 350f - 100f * i, 0f);
				var state = encounter.gameObject.AddComponent<EncounterState>();
				state.passed = Go("Passed", encounter.transform, false);
				state.next = Go("Next", encounter.transform, false);
				state.locked = Go("Locked", encounter.transform, false);
				return encounter.gameObject;
			}).ToArray();
			ladder.progressText = Label(ladder.transform, "Progress");
			ladder.selectionTransform = (RectTransform)Go("Selection", ladder.transform).transform;

			var ui = Add<ProvingGroundsSceneUI>(canvas, "ProvingGroundsSceneUI");
			ui.gameObject.AddComponent<ItemClickable>();
			ui.EncounterLadder = ladder;
			ui.Background = Add<Image>(ui.transform, "Background").rectTransform;
			ui.CharacterPortrait = Add<Image>(ui.transform, "CharacterPortrait");
			ui.CharacterName = Label(ui.transform, "CharacterName");
			var panel = ui.RewardsPanel = Add<RewardsPanel>(ui.transform, "RewardsPanel");
			Image Reward(string name, UnityAction show) => Btn(panel.transform, name, show).gameObject.AddComponent<Image>();
			panel.scrapPanel = Reward("ScrapReward", ui.ShowScrap);
			panel.scrapQuantity = Label(panel.scrapPanel.transform, "ScrapQuantity");
			panel.portraitPanel = Reward("PortraitReward", ui.ShowPortrait);
			panel.itemPanel = Reward("ItemReward", ui.ShowItem);
			ui.FightButton = Btn(ui.transform, "FightButton", ui.OnFightClick);
			ui.FightButtonLightAnimator = Add<Animator>(ui.FightButton.transform, "FightButtonLight");
			Btn(ui.transform, "BackButton", ui.OnBackClick);
			ui.TauntBubble = Add<TauntBubble>(ui.transform, "TauntBubble", false);
			ui.BattleHat = Hat(canvas);
			Add<PlayCaptainProvingGroundsTip>(canvas, "PlayCaptainProvingGroundsTip").FightButton = ui.FightButton;
			Shower(ui.GetComponent<ItemClickable>());
		}

		/// <summary>
		/// ArenaScript with its wins dial, "defLight_on" lights of "Defeat1".."Defeat3", the pouch and its
		/// "label_tier..." labels, "SearchArenaButton", "ClaimRewardsButton", "ForfeitButton", "BackButton",
		/// the opponent search console ("CancelSearchButton"), the rewards and the overlay.
		/// </summary>
		static partial void BuildArenaScene()
		{
			var arena = Add<ArenaScript>(canvas, "Arena");
			arena.gameObject.AddComponent<Animator>();
			arena.SearchArenaButton = Btn(arena.transform, "SearchArenaButton", arena.LookForArenaOpponent);
			arena.ClaimRewardsButton = Btn(arena.transform, "ClaimRewardsButton", arena.OnClaimRewards);
			arena.ForfeitOn = Btn(arena.transform, "ForfeitButton", arena.ForfeitArena).gameObject;
			arena.ForfeitOff = Go("ForfeitButtonOff", arena.transform, false);
			Btn(arena.transform, "BackButton", arena.GoBack);

			var dial = Go("WinsDial", arena.transform).transform;
			arena.WinsArrow = Go("WinsArrow", dial);
			arena.ZeroWinsLight = Add<Image>(dial, "ZeroWinsLight").gameObject;
			arena.Wins = Label(dial, "Wins", "<size=40>0</size>/12");
			arena.Defeats = Enumerable.Range(1, 3).Select(i =>
			{
				var defeat = Go("Defeat" + i, arena.transform);
				Add<Image>(defeat.transform, "defLight_on").color = new Color(1f, 1f, 1f, 0f);
				return defeat;
			}).ToArray();
			arena.RewardTable = Go("RewardTable", arena.transform);
			arena.Pouch = Go("Pouch", arena.transform, false);
			foreach (var tier in new[] { "Bronze", "Silver", "Gold", "Epic" })
			{
				Label(arena.Pouch.transform, "label_tier" + tier, tier);
			}
			arena.PouchShadow = Go("PouchShadow", arena.transform, false);
			arena.PouchParticles = Go("PouchParticles", arena.transform, false);
			arena.OppSearch = Search(arena.transform, arena.CancelSearching);
			arena.RewardsWidget = Rewards(canvas);
			arena.BattleHat = Hat(canvas);
		}

		/// <summary>The opponent search console (as Play2's): cancel button and the portrait shuffle.</summary>
		static OppSearch Search(Transform parent, UnityAction cancel)
		{
			var search = Add<OppSearch>(parent, "OppSearch");
			search.gameObject.AddComponent<Animator>();
			search.gameObject.AddComponent<ConsoleSounds>();
			search.CancelButton = Btn(search.transform, "CancelSearchButton", cancel);
			var shuffle = search.PortraitShuffle = Add<PortraitShuffle>(search.transform, "PortraitShuffle");
			shuffle.gameObject.AddComponent<PortraitShuffleSounds>();
			shuffle.CharacterPortraits = Enum.GetNames(typeof(Character)).Select(n => Resources.Load<Sprite>("Portraits/" + n)).ToArray();
			return search;
		}
	}
}
