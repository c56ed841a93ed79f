// The start's scene builder: the Resources prefabs and prefab fields (templates built inside Engine.Prefab),
// and the widgets that more than one scene holds.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>Root with a ClicableObject (a tap anywhere) and the child "Popup" that PopupShower looks for.</summary>
		static GameObject PopupPrefab(string name, bool withButtons)
		{
			var root = Go(name);
			root.AddComponent<ClicableObject>();
			var popup = Go("Popup", root.transform);
			PopupBase popupBase;
			if (withButtons)
			{
				var buttons = popup.AddComponent<PopupWithButtons>();
				// PopupWithButtons adds its own OK/Cancel listeners in Start.
				buttons.OKButton = Btn(popup.transform, "OkButton", null);
				buttons.CancelButton = Btn(popup.transform, "CancelButton", null);
				popupBase = buttons;
			}
			else
			{
				popupBase = popup.AddComponent<PopupWithProgress>();
			}
			popupBase.Title = Label(popup.transform, "Title");
			popupBase.Message = Label(popup.transform, "Message");
			return root;
		}

		/// <summary>TipsShower.ShowTip's full-screen tip: a tap on the wrapper closes it.</summary>
		static GameObject TipWrapperPrefab()
		{
			var root = Go("TipWrapper");
			root.AddComponent<ClicableObject>();
			root.AddComponent<TipsShower>().TipTextBox = Add<TextBoxScript>(root.transform, "TipTextBox");
			return root;
		}

		static GameObject LoadingPrefab()
		{
			var root = Go("Loading");
			root.AddComponent<CanvasGroup>();
			Label(root.transform, "LoadingText", "Loading...");
			return root;
		}

		static GameObject ConnectionIndicatorPrefab()
		{
			var root = Go("ConnectionIndicator");
			root.AddComponent<Image>();
			Label(root.transform, "IndicatorText", "Bad connection");
			return root;
		}

		static GameObject ScrapDigitPrefab()
		{
			var root = Go("ScrapDigit");
			root.AddComponent<ScrapDigit>().DigitText = root.AddComponent<Text>();
			return root;
		}

		/// <summary>NewInventory's row: an ItemDetailedView (stat rows filled by Wire) in a horizontal scroll rect.</summary>
		static GameObject InventoryItemPrefab()
		{
			var root = Go("InventoryItem");
			var item = root.AddComponent<InventoryItem>();
			var content = Go("ScrollContent", root.transform).transform;
			content.localPosition = new Vector3(-497f, 0f, 0f);
			item.ScrollContent = content;
			root.AddComponent<ExtendedScrollRect>().content = (RectTransform)content;
			item.Name = Label(content, "Name");
			item.NameType = Label(content, "NameType");
			item.Equipped = Go("Equipped", content, false);
			item.ButtonsBackground = Go("ButtonsBackground", content, false);
			// The buttons sit beside ButtonsBackground: the stand-in ScrollRect raises no onValueChanged to load it.
			Btn(content, "EquipButton", item.OnEquipButtonPressed);
			Btn(content, "ScrapButton", item.OnScrapButtonPressed);
			item.CompareToggle = Add<Toggle>(content, "CompareToggle");
			item.CompareToggle.isOn = false;
			item.CompareToggle.onValueChanged.AddListener(item.OnCompareToggleChanged);
			return root;
		}

		// ---- widgets of more than one scene ----

		/// <summary>The reward queue: its background and each reward's button advance it.</summary>
		static RewardsWidget Rewards(Transform parent)
		{
			var rewards = Share(Add<RewardsWidget>(parent, "Rewards"));
			rewards.gameObject.AddComponent<Animator>();
			var background = Btn(rewards.transform, "RewardsBackground", rewards.RewardTapped, false).transform;
			rewards.Background = background.gameObject;
			rewards.ScrapRewardWidget = Reward<RewardWidget>(rewards, background, "ScrapReward");
			rewards.PortraitRewardWidget = Reward<RewardWidget>(rewards, background, "PortraitReward");
			rewards.ItemRewardWidget = Reward<ItemRewardWidget>(rewards, background, "ItemReward");
			rewards.BagRewardWidget = Reward<RewardWidget>(rewards, background, "BagReward");
			BagSprites(rewards.BagRewardWidget.transform, "BagSprites");
			return rewards;
		}

		static T Reward<T>(RewardsWidget rewards, Transform parent, string name) where T : RewardWidget
		{
			var widget = Add<T>(parent, name);
			widget.button = Btn(widget.transform, name + "Button", rewards.RewardTapped);
			return widget;
		}

		/// <summary>Bag pictures for 3 to 8 slots, in that order.</summary>
		static List<RectTransform> BagSprites(Transform parent, string name)
		{
			var holder = Go(name, parent).transform;
			return Enumerable.Range(3, 6).Select(n => Add<Image>(holder, "Bag" + n).rectTransform).ToList();
		}

		static UpgradeBagDialog UpgradeDialog(Transform parent)
		{
			var dialog = Share(Add<UpgradeBagDialog>(parent, "UpgradeBagDialog", false));
			dialog.CurrentBagSprites = BagSprites(dialog.transform, "CurrentBag");
			dialog.NextBagSprites = BagSprites(dialog.transform, "NextBag");
			Btn(dialog.transform, "UpgradeOkButton", dialog.OkClicked);
			Btn(dialog.transform, "UpgradeCancelButton", dialog.CancelClicked);
			return dialog;
		}
	}
}
