// The start's scene builder: MainScene, the main menu (intro, character, inventory, play and shop screens
// side by side, the header, the shortcut menu, the login panel, rewards and tips).
using System;
using System.Collections.Generic;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds in order: the sound and service objects, the SceneManager with its backgrounds,
		/// the header and shortcut menu, the row of screens, and last the dialogs and tips. The
		/// tips come after the screens because they take references such as the shop's buttons;
		/// under one canvas, later children also draw on top, so dialogs and tips cover the
		/// screens.
		/// </summary>
		static void BuildMainScene()
		{
			var sounds = Go("Sounds").transform;
			Add<MainSceneSounds>(sounds, "MainSceneSounds");
			Add<Shop1Sounds>(sounds, "Shop1Sounds");
			Add<RewardsSounds>(sounds, "RewardsSounds");
			Add<ScrapWidgetSounds>(sounds, "ScrapWidgetSounds");
			Go("AdManager").AddComponent<AdManager>();
			Go("ShareSdk").AddComponent<ShareSDK>();
			Share(Go("SwipeGesture").AddComponent<SwipeGesture>());
			// The packs are set right after AddComponent, before the component's Start runs on a
			// later frame, and Start registers exactly these packs with the store. Their order
			// matters: Shop2Screen gives BuyScrap1 index 0 (Pile of Scrap, 5000 scrap) through
			// BuyScrap3 index 2 (Truck of Scrap, 70000).
			Go("InAppPurchases").AddComponent<InAppPurchases>().internalPacks = new[]
			{
				new VirtualCurrencyPack { Name = "Pile of Scrap", ID = "scrap_pile", ID_iOS = "ios.scrap_pile", ScrapAmount = 5000, AndroiDefaultdPrice = 6 },
				new VirtualCurrencyPack { Name = "Crate of Scrap", ID = "scrap_crate", ID_iOS = "ios.scrap_crate", ScrapAmount = 30000, AndroiDefaultdPrice = 30 },
				new VirtualCurrencyPack { Name = "Truck of Scrap", ID = "scrap_truck", ID_iOS = "ios.scrap_truck", ScrapAmount = 70000, AndroiDefaultdPrice = 68 },
			};

			var menu = Share(Add<SceneManager>(canvas, "Menu"));
			menu.Background = Add<Image>(canvas, "Background");
			menu.Middleground = Add<Image>(canvas, "Middleground");
			Header();
			var shortcuts = Shortcuts();
			// List order is screen order: Intro 0, Character 1, Inventory 2, Play1 3, Play2 4,
			// then Shop1 5 and Shop2 6. Shop1 is added on its own because Shop1Screen returns its
			// ShopScreenUI and the buy-box button for the tips below, rather than a Transform.
			var screens = new List<Transform> { IntroScreen(menu), CharacterScreen(menu), InventoryScreen(menu), Play1Screen(menu), Play2Screen(menu) };
			var shop = Shop1Screen(menu, out var buyBox);
			screens.Add(shop.transform);
			screens.Add(Shop2Screen(menu));
			// Screens sit side by side, one screen width apart, with the width read once here: at
			// a width of 1080, Play2 (index 4) goes to x = 4320. A later change of resolution does
			// not move them.
			for (int i = 0; i < screens.Count; i++)
			{
				screens[i].localPosition = new Vector3(i * Screen.width, 0f, 0f);
			}
			// ScenesArray takes the screens in this order, so a screen's index there matches its
			// slot in the row.
			menu.ScenesArray = screens;
			Rewards(canvas);
			UpgradeDialog(canvas);
			Add<QuestCompleteWidget>(canvas, "QuestComplete");

			Add<EnterInventoryTip>(canvas, "EnterInventoryTip");
			Add<PlayCaptainMainMenuTip>(canvas, "PlayCaptainMainMenuTip");
			// The tips point at the shop's upgrade-bag and buy-box buttons, which is why
			// Shop1Screen has to hand back both.
			var shopTips = Add<ShopSceneTips>(canvas, "ShopSceneTips");
			shopTips.BuyUpgradeButton = shop.BuyBagButton;
			shopTips.BuyItemButton = buyBox;
			Add<HideHeaderOnIntroScene>(canvas, "HideHeaderOnIntroScene");
		}

		static void Header()
		{
			var header = Share(Add<MainMenuHeader>(canvas, "Header"));
			var scrap = header.ScrapWidget = Add<ScrapWidget>(header.transform, "ScrapWidget");
			scrap.gameObject.AddComponent<Button>().onClick.AddListener(header.ScrapWidgetTapped);
			// All seven rollers share the one ScrapDigit prefab, which is loaded once.
			scrap.ScrapRollers = Many<ScrapRoller>(scrap.transform, "Roller", 7);
			var digit = Prefab("ScrapDigit");
			foreach (var roller in scrap.ScrapRollers)
			{
				roller.ScrapDigitPrefab = digit;
				// ScrapRoller.Awake measures and then destroys its first child.
				Go("DigitTemplate", roller.transform);
			}
			// The rank widget is a button whose tap goes to RankWidgetTapped, and PlayerRank is a
			// label inside it.
			var rank = Btn(header.transform, "RankWidget", header.RankWidgetTapped);
			header.PlayerRank = Label(rank.transform, "PlayerRank");
		}

		static ShortcutMenu Shortcuts()
		{
			// Only Play and Shop are built with bullets; TvTime sits inside the TV button, and the
			// Blocker is passed false.
			var menu = Share(Add<ShortcutMenu>(canvas, "ShortcutMenu"));
			menu.CharacterButton = Shortcut(menu, "CharacterButton", false);
			menu.InventoryButton = Shortcut(menu, "InventoryButton", false);
			menu.PlayButton = Shortcut(menu, "PlayButton", true);
			menu.ShopButton = Shortcut(menu, "ShopButton", true);
			menu.TvButton = Shortcut(menu, "TvButton", false);
			menu.tvtime = Add<TvTime>(menu.TvButton.transform, "TvTime");
			menu.Blocker = (RectTransform)Go("Blocker", menu.transform, false).transform;
			return menu;
		}

		/// <summary>A menu button with its On/Off images; Play and Shop have "Bullets" (one "on"/"off" pair a screen).</summary>
		static Button Shortcut(ShortcutMenu menu, string name, bool bullets)
		{
			// As with the category buttons, the listener is added after Btn returns, because
			// OnButtonClicked receives the button itself.
			var button = Btn(menu.transform, name, null);
			button.onClick.AddListener(() => menu.OnButtonClicked(button));
			var images = button.gameObject.AddComponent<ShortcutMenuButtonScript>();
			images.On = Add<Image>(button.transform, "On", false);
			images.Off = Add<Image>(button.transform, "Off");
			if (bullets)
			{
				var holder = Go("Bullets", button.transform).transform;
				// This makes Bullet1 and Bullet2, one for each of the button's two screens (Play1
				// and Play2, or Shop1 and Shop2); each has an "on" passed false and an "off".
				for (int i = 1; i <= 2; i++)
				{
					var bullet = Go("Bullet" + i, holder).transform;
					Go("on", bullet, false);
					Go("off", bullet);
				}
			}
			return button;
		}

		static Transform IntroScreen(SceneManager menu)
		{
			var intro = Add<IntroUI>(menu.transform, "Intro");
			Add<Toggle>(Go("Screen", intro.transform).transform, "mute");
			intro.PlayerName = Label(intro.transform, "PlayerName");
			intro.Disconnected = Go("Disconnected", intro.transform);
			Btn(intro.transform, "TutorialButton", intro.GoToTutorial);
			Btn(intro.transform, "Springboard", intro.TappedOnSpringboard);

			// The login panel and its tips are parented to the canvas, not to the intro screen, so
			// the side-by-side positions set in BuildMainScene never move them; intro only keeps a
			// reference to the panel's object.
			var login = Add<GameCenterLogin>(canvas, "GameCenterLogin", false);
			var buttons = Go("LogInButtons", login.transform).transform;
			Btn(buttons, "gamecenterLogIn", login.LoginWithGameCenter);
			Btn(buttons, "googleLogin", login.GooglePlusLogin);
			Btn(buttons, "WeChatLoginButton", login.LoginWeChat);
			Btn(buttons, "FacebookLoginButton", login.FaceBookLogin);
			Btn(buttons, "GuestLoginButton", login.LoginWithoutGameCenter);
			var title = Add<Localization>(login.transform, "Title");
			// The Text gets the English title and the Localization gets its 中文 text; GetComponent
			// returns null if that object has no Text, and setting .text would then throw.
			title.GetComponent<Text>().text = "Log in to play";
			title.中文 = "登录开始游戏";
			var tips = login.Tips = Add<TutorialAndGameCenterTip>(canvas, "LoginTips");
			tips.TutorialTip = Add<ClicableObject>(tips.transform, "TutorialTip", false);
			tips.SpringboardTip = Add<ClicableObject>(tips.transform, "SpringboardTip", false);
			intro.GameCenterLogin = login.gameObject;
			return intro.transform;
		}

		static Transform CharacterScreen(SceneManager menu)
		{
			var ui = Add<ChracterSceneUI>(menu.transform, "Character");
			ui.CharacterButton = Btn(ui.transform, "CharacterPortrait", ui.OpenCharacterSelectionScreen);
			ui.CharacterButton.gameObject.AddComponent<Image>();
			// Char_Selection is passed false, and the ChooseCharacterButton lambda calls
			// SetActive(true) on it, which is the only way this code opens it.
			var selection = Go("Char_Selection", ui.transform, false);
			Btn(ui.transform, "ChooseCharacterButton", () => selection.SetActive(true));
			// This makes one button per Character name, in Enum.GetNames order, so the button
			// objects carry the character names; each button passes itself to OnCharacterSelect.
			foreach (var name in Enum.GetNames(typeof(Character)))
			{
				var button = Btn(selection.transform, name, null);
				button.onClick.AddListener(() => ui.OnCharacterSelect(button));
			}
			return ui.transform;
		}

		static Transform InventoryScreen(SceneManager menu)
		{
			var screen = Add<InventoryScreen>(menu.transform, "Inventory");
			Btn(screen.transform, "InventoryBuilding", screen.OpenInventoryScreen);
			return screen.transform;
		}

		static Transform Play1Screen(SceneManager menu)
		{
			var play = Add<Play1>(menu.transform, "Play1");
			Btn(play.transform, "ProvingGroundsButton", play.GoToProvingGrounds);
			return play.transform;
		}

		static Transform Play2Screen(SceneManager menu)
		{
			var play = Add<Play2>(menu.transform, "Play2");
			play.LookingForPlayerButton = Btn(play.transform, "SearchButton", play.OnSearchButtonClicked);
			Btn(play.transform, "ArenaButton", play.EnterArenaScene);
			Btn(play.transform, "AskJackButton", play.AskJack);
			Btn(play.transform, "ArrowButton", play.TappedOnArrow);
			play.BattleHat = Hat(canvas);
			play.ProvingGroundsTip = Go("ProvingGroundsTip", play.transform, false);

			var search = play.OppSearch = Add<OppSearch>(play.transform, "OppSearch");
			search.gameObject.AddComponent<Animator>();
			search.gameObject.AddComponent<ConsoleSounds>();
			search.CancelButton = Btn(search.transform, "CancelSearchButton", play.OnCancelClick);
			var shuffle = search.PortraitShuffle = Add<PortraitShuffle>(search.transform, "PortraitShuffle");
			shuffle.gameObject.AddComponent<PortraitShuffleSounds>();
			// Portraits load from Resources by character name, so a member named X loads
			// "Portraits/X"; Resources.Load returns null when no sprite is there, which leaves a
			// null in that character's slot, in enum-name order.
			shuffle.CharacterPortraits = Enum.GetNames(typeof(Character)).Select(n => Resources.Load<Sprite>("Portraits/" + n)).ToArray();

			var quests = play.DailyQuestsWidget = Add<DailyQuestsWidget>(play.transform, "DailyQuests", false);
			// This makes three quest widgets, and each one's delete and reward buttons call that
			// same widget's handlers.
			quests.QuestWidgets = Many<QuestWidget>(quests.transform, "Quest", 3);
			foreach (var quest in quests.QuestWidgets)
			{
				quest.Delete = Btn(quest.transform, "DeleteButton", quest.OnDeleteClick);
				quest.RewardButton = Btn(quest.transform, "RewardButton", quest.OnRewardClick);
			}
			return play.transform;
		}

		static ShopScreenUI Shop1Screen(SceneManager menu, out Button buyBox)
		{
			var shop = Add<ShopScreenUI>(menu.transform, "Shop1");
			shop.Animator = shop.gameObject.AddComponent<Animator>();
			// The buy-box button goes out through buyBox because ShopScreenUI does not get it as a
			// field here, while the upgrade-bag button is stored as BuyBagButton.
			buyBox = Btn(shop.transform, "BuyBoxButton", shop.BuyBox);
			Btn(shop.transform, "OpenBoxButton", shop.OpenBox);
			shop.BuyBagButton = Btn(shop.transform, "UpgradeBagButton", shop.OpenUpgradeDialog);
			Btn(shop.transform, "RollAllButton", shop.RollAll);
			Btn(shop.transform, "MagicScrapButton", shop.MagicScrap);
			shop.BagSprites = BagSprites(shop.transform, "BagSprites");
			return shop;
		}

		/// <summary>The real-money scrap packs, one button a pack of InAppPurchases.internalPacks.</summary>
		static Transform Shop2Screen(SceneManager menu)
		{
			var shop = Go("Shop2", menu.transform).transform;
			// This makes three buttons for the three packs BuildMainScene sets on InAppPurchases:
			// BuyScrap1 gets PackIndex 0 and BuyScrap3 gets 2, the same positions as in
			// internalPacks, so the loop count and that array have to grow together.
			for (int i = 0; i < 3; i++)
			{
				var pack = Add<BuyScrapButtonScript>(shop, "BuyScrap" + (i + 1));
				pack.PackIndex = i;
				pack.gameObject.AddComponent<Button>().onClick.AddListener(pack.Buy);
			}
			return shop;
		}
	}
}
