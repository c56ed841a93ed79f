// The start's scene builder: BattleScene (the battle, its end screen and the scripted tutorial), MovieScene,
// the battle overlay (BattleHat) that every scene leading to a battle holds, and the battle's Resources prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Unity's part of an animation clip that the stand-in Animator does not play: what the clip does
	/// (its animation events, the panels it shows) when its Animator gets a trigger, a frame later.
	/// </summary>
	public sealed class Clip : MonoBehaviour
	{
		public Animator Animator;
		public readonly Dictionary<string, Action<Animator>> On = new Dictionary<string, Action<Animator>>();
		int seen;

		void Update()
		{
			while (Animator != null && seen < Animator.TriggersSet.Count)
			{
				if (On.TryGetValue(Animator.TriggersSet[seen++], out var action))
				{
					action(Animator);
				}
			}
		}

		public static Clip Of(Animator animator)
		{
			var clip = animator.gameObject.AddComponent<Clip>();
			clip.Animator = animator;
			return clip;
		}
	}

	public static partial class Scenes
	{
		/// <summary>CommandAnimator's item animations, one a child named "id_..." for each item id the game has.</summary>
		static readonly int[] ItemAnimationIds = Enumerable.Range(0, 20).Concat(Enumerable.Range(100, 10))
			.Concat(Enumerable.Range(200, 10)).Concat(Enumerable.Range(250, 10)).Concat(Enumerable.Range(300, 10)).ToArray();

		static partial void BuildMovieScene()
		{
			Go("PlayMovieAndStartTutorial").AddComponent<PlayMovieAndStartTutorial>().BattleHat = Hat(canvas);
		}

		/// <summary>
		/// The battle field with both heroes, the own build (eight slots at the bottom, dragged up onto
		/// "BattleField"), the emotes, history, timer, popups, end screen, tips and the tutorial.
		/// Components of which the scene has one are shared, so Wire hands them to the fields that want them.
		/// </summary>
		static partial void BuildBattleScene()
		{
			var sounds = Go("Sounds").transform;
			Share(Add<BattleSceneExtraSounds>(sounds, "BattleSceneExtraSounds"));
			Share(Add<StatusEffectSounds>(sounds, "StatusEffectSounds"));
			Share(Add<BattleActionSounds>(sounds, "BattleActionSounds"));
			Share(Add<EndScreenSounds>(sounds, "EndScreenSounds"));
			Add<RewardsSounds>(sounds, "RewardsSounds");
			Add<StatusEffectSoundsRelay>(sounds, "StatusEffectSoundsRelay");
			Add<BattleActionSoundsRelay>(sounds, "BattleActionSoundsRelay");

			var resolver = Share(Add<RoundResolver>(canvas, "RoundResolver"));
			Share(Add<RoomChanges>(canvas, "RoomChanges"));
			var field = Share(Field(canvas));
			var ownEffects = Effects("OwnStatusEffects");
			var oppEffects = Effects("OppStatusEffects");
			var own = resolver.OwnHeroWidget = Hero("OwnHero", ownEffects, -250f);
			var opp = resolver.OppHeroWidget = Hero("OppHero", oppEffects, 400f);
			var names = Share(Add<NameAndPortraits>(canvas, "NameAndPortraits"));
			names.OwnName = Label(own.transform, "OwnName");
			names.OppName = Label(opp.transform, "OppName");
			names.OwnPortrait = own.Portrait;
			names.OppPortrait = opp.Portrait;

			var build = Share(Add<BattleBuildWidget>(canvas, "BattleBuildWidget"));
			build.transform.localPosition = new Vector3(0f, -450f, 0f);
			build.gameObject.AddComponent<ItemClickable>();
			build.OwnStatusEffectWidget = ownEffects;
			build.ItemFramePrefab = Prefab("ItemFrame").GetComponent<ItemFrame>();
			build.DraggableSurface = Go("DraggableSurface", canvas).transform;
			build.Slots = Enumerable.Range(1, 8).Select(i => Slot(build.transform, "Slot" + i, i)).ToArray();

			var animator = Share(Add<CommandAnimator>(canvas, "CommandAnimator"));
			animator.OwnHeroWidget = own;
			animator.OppHeroWidget = opp;
			animator.OwnStatusEffectsWidget = ownEffects;
			animator.OppStatusEffectsWidget = oppEffects;
			animator.ItemsBase = Go("ItemsBase", animator.transform);
			foreach (var id in ItemAnimationIds)
			{
				ItemAnimation(animator, id);
			}

			Emotes();
			var history = Share(Add<History>(canvas, "History"));
			history.HistoryButton = Btn(history.transform, "HistoryButton", history.OpenHistory);
			history.HistoryButton.transform.localPosition = new Vector3(-500f, 300f, 0f);
			history.On = (RectTransform)Go("HistoryPanel", history.transform, false).transform;
			history.OkButton = Btn(history.On, "HistoryOkButton", history.OkButtonClicked);
			history.OpponentItem = Add<ItemDetailedView>(history.On, "OpponentItem");
			history.OwnItem = Add<ItemDetailedView>(history.On, "OwnItem");

			var timer = Add<PlayTimeLimiter>(canvas, "PlayTimeLimiter");
			timer.OwnBattleFieldAnimator = field.OwnItem.GetComponent<Animator>();
			// The own field frame's controller: hidden while not active; enlarged, glowing or shrinking while an
			// item is held over it before a play.
			var frame = timer.OwnBattleFieldAnimator;
			frame.States = state => state == "NotActive" ? !frame.GetBool("Active")
				: state == "Enlarge" || state == "Glow" || state == "Shrink" ? frame.GetBool("Active") && !frame.GetBool("PlayInProgress")
				: true;
			timer.Frame = Go("TimerFrame", timer.transform, false);
			timer.EllipseCounter = Add<Image>(timer.Frame.transform, "EllipseCounter");
			timer.Counter = Label(timer.Frame.transform, "Counter");

			var popups = Share(Add<BattlePopupHolder>(canvas, "BattlePopupHolder"));
			popups.StatusEffectDetails = Add<StatusEffectDetails>(popups.transform, "StatusEffectDetails", false);
			popups.StatusEffectDetails.StatusLabelPrefab = Prefab("StatusEffectLabel");
			popups.InteractionBlocker = Btn(popups.transform, "PopupBlocker", popups.ClosePopup, false).gameObject;

			Shower(build.GetComponent<ItemClickable>(), field.GetComponent<ItemClickable>());
			Add<BattleSceneTips>(canvas, "BattleSceneTips");
			Rewards(canvas);
			EndScreen();
			Share(Hat(canvas));
			Tutorial(own, opp, build.GetComponent<ItemClickable>());
		}

		// ---- the overlay ----

		/// <summary>The pre-battle overlay: title, both sides' win counters (five lamps each), aliases and ranks.</summary>
		static BattleHat Hat(Transform parent)
		{
			var hat = Add<BattleHat>(parent, "BattleHat");
			hat.BaseAnimator = hat.gameObject.AddComponent<Animator>();
			hat.gameObject.AddComponent<BattleHatSounds>();
			hat.Title = Label(hat.transform, "Title");
			hat.OwnWinCounter = WinCounter(hat, "Own", out hat.OwnAlias, out hat.OwnRank);
			hat.OppWinCounter = WinCounter(hat, "Opp", out hat.OppAlias, out hat.OppRank);
			return hat;
		}

		/// <summary>Each lamp sits in its own holder, which Init hides for games of fewer rounds; the rank in its panel.</summary>
		static BattleHatWinCounter WinCounter(BattleHat hat, string side, out Text alias, out Text rank)
		{
			var counter = Add<BattleHatWinCounter>(hat.transform, side + "WinCounter");
			counter.WinCounter = Label(counter.transform, side + "Wins", "0");
			counter.Lamps = Enumerable.Range(1, 5).Select(i => Add<Image>(Go(side + "Lamp" + i, counter.transform).transform, "Light")).ToArray();
			counter.RoundResult = Add<Image>(counter.transform, side + "RoundResult", false);
			Label(counter.RoundResult.transform, "Message");
			counter.WinColor = new Color(0.05f, 0.52f, 0.06f);
			counter.LoseColor = new Color(0.8f, 0.1f, 0.06f);
			counter.DrawColor = new Color(0.75f, 0.68f, 0.11f);
			alias = Label(hat.transform, side + "Alias");
			rank = Label(Go(side + "RankPanel", hat.transform).transform, side + "Rank");
			return counter;
		}

		// ---- the field, the heroes and the build ----

		/// <summary>The drop area (600x300 above the build) with the own and opponent's played-item frames, each with "Reload".</summary>
		static BattleField Field(Transform parent)
		{
			var field = Add<BattleField>(parent, "BattleField");
			field.transform.localPosition = new Vector3(0f, 100f, 0f);
			((RectTransform)field.transform).sizeDelta = new Vector2(600f, 300f);
			var own = field.OwnItem = Add<OwnBattleFieldItemFrame>(field.transform, "OwnItem");
			own.gameObject.AddComponent<Animator>();
			own.ItemFrame = Frame(Go("OwnItemFrame", own.transform), true);
			Add<Animator>(own.transform, "Reload");
			var opp = field.OppItem = Add<OppBattleFieldItemFrame>(field.transform, "OppItem");
			opp.gameObject.AddComponent<Animator>();
			opp.ItemFrame = Frame(Go("OppItemFrame", opp.transform), true);
			Add<Animator>(opp.transform, "Reload");
			field.OwnClone = Frame(Go("OwnClone", field.transform), false);
			field.OwnClone.gameObject.AddComponent<Animator>();
			return field;
		}

		/// <summary>An ItemFrame on go with its selection, icon and lock (and a DraggableItemFrame where it takes drags and taps).</summary>
		static ItemFrame Frame(GameObject go, bool draggable)
		{
			var frame = go.AddComponent<ItemFrame>();
			if (draggable)
			{
				go.AddComponent<DraggableItemFrame>();
			}
			frame.SelectedImage = Go("SelectedImage", go.transform, false);
			frame.ItemIcon = Add<Image>(go.transform, "ItemIcon");
			frame.LockedOverlay = Go("LockedOverlay", go.transform, false);
			return frame;
		}

		/// <summary>A build slot (hidden until InitSlots fills it): its blocked-state marks (each with the icon that FocusAnim shakes), stat icons and glow.</summary>
		static BattleBuildItemFrame Slot(Transform parent, string name, int index)
		{
			var slot = Add<BattleBuildItemFrame>(parent, name, false);
			slot.transform.localPosition = new Vector3((index - 4.5f) * 120f, 0f, 0f);
			Frame(slot.gameObject, true);
			GameObject Mark(string mark)
			{
				var go = Go(mark, slot.transform, false);
				Add<Image>(go.transform, "Icon");
				return go;
			}
			slot.NotEnoughEnergyImage = Mark("NotEnoughEnergyImage");
			slot.DisabledImage = Mark("DisabledImage");
			slot.CooldownImage = Mark("CooldownImage");
			slot.HighlightFrame = Mark("HighlightFrame");
			slot.CooldownText = Label(slot.CooldownImage.transform, "CooldownText", "0");
			Stat Icon(string stat)
			{
				var icon = Add<Stat>(slot.transform, stat);
				icon.StatText = Label(icon.transform, stat + "Text", "0");
				return icon;
			}
			slot.Cost = Icon("Cost");
			slot.Damage = Icon("Damage");
			slot.Recharge = Icon("Recharge");
			slot.Bullets = Icon("Bullets");
			return slot;
		}

		static StatusEffectsWidget Effects(string name)
		{
			var effects = Add<StatusEffectsWidget>(canvas, name);
			effects.StatusEffectSpritePrefab = Prefab("StatusEffectSprite").GetComponent<StatusEffectSprite>();
			return effects;
		}

		/// <summary>A hero's panel: the bars (each on a background with its change panel), labels, pop-up texts, the blocked-damage pop-up.</summary>
		static HeroWidget Hero(string name, StatusEffectsWidget effects, float y)
		{
			var hero = Add<HeroWidget>(canvas, name);
			hero.transform.localPosition = new Vector3(0f, y, 0f);
			hero.StatusEffectWidget = effects;
			effects.transform.SetParent(hero.transform, false);
			hero.HealthBar = Bar<TwoStateVitalBar>(hero.transform, "HealthBar");
			hero.EnergyBar = Bar<VitalBar>(hero.transform, "EnergyBar");
			hero.HealthLabel = Label(hero.transform, "HealthLabel");
			hero.EnergyLabel = Label(hero.transform, "EnergyLabel");
			hero.HealthTextChange = Label(hero.transform, "HealthTextChange").gameObject;
			hero.HealthTextChange_Poisoned = Label(hero.transform, "HealthTextChange_Poisoned").gameObject;
			hero.EnergyTextChange = Label(hero.transform, "EnergyTextChange").gameObject;
			var defended = Go("Defended", hero.transform, false).transform;
			hero.DefendedText = Label(defended, "DefendedText");
			hero.DefendedIcon = Add<Image>(defended, "DefendedIcon");
			hero.PortraitFrame = Go("PortraitFrame", hero.transform);
			hero.Portrait = Add<Image>(hero.PortraitFrame.transform, "Portrait");
			return hero;
		}

		static T Bar<T>(Transform parent, string name) where T : VitalBar
		{
			var background = Add<Image>(parent, name + "Background");
			var bar = Add<T>(background.transform, name);
			bar.gameObject.AddComponent<Image>();
			bar.ChangePanel = Add<Image>(background.transform, name + "Change").gameObject;
			return bar;
		}

		/// <summary>
		/// An item's animation. Its clip's events (through the CommandRelay beside the Animator) hit and damage
		/// the side facing the player whose play started it, and give that player the round's recharge.
		/// </summary>
		static void ItemAnimation(CommandAnimator animator, int id)
		{
			var go = Go(id + "_Item", animator.ItemsBase.transform);
			var relay = go.AddComponent<CommandRelay>();
			relay.CommandAnimator = animator;
			bool attack = id < 100 || id >= 300;
			Clip.Of(go.AddComponent<Animator>()).On["Play"] = a =>
			{
				if (a.GetBool("Opp"))
				{
					if (attack)
					{
						relay.HitOwn();
						relay.PortraitHitHeadOwn();
					}
					relay.PlayDamageCommandOnOwn();
					relay.PlayRechargeCommandOnOpp();
				}
				else
				{
					if (attack)
					{
						relay.HitOpp();
						relay.PortraitHitHeadOpp();
					}
					relay.PlayDamageCommandOnOpp();
					relay.PlayRechargeCommandOnOwn();
				}
			};
		}

		/// <summary>Eight emote buttons (named as EmoteDefinitions keys them), the own and opponent's balloons, the mute button.</summary>
		static void Emotes()
		{
			var emotes = Share(Add<EmotesWidget>(canvas, "Emotes"));
			emotes.AudioSrc = emotes.gameObject.AddComponent<AudioSource>();
			var own = emotes.OwnSide = Go("OwnSide", emotes.transform).transform;
			own.localPosition = new Vector3(-450f, -250f, 0f);
			RectTransform Emote(string name, int i)
			{
				var button = Btn(own, name, null);
				button.gameObject.AddComponent<Image>();
				button.transform.localPosition = new Vector3(120f * (i % 4), 100f + 80f * (i / 4), 0f);
				Label(button.transform, "Text", name.Replace("Button", ""));
				return (RectTransform)button.transform;
			}
			emotes.HelloButton = Emote("HelloButton", 0);
			emotes.ApologiseButton = Emote("ApologiseButton", 1);
			emotes.MistakeButton = Emote("MistakeButton", 2);
			emotes.ThreatenButton = Emote("ThreatenButton", 3);
			emotes.GoodByeButton = Emote("GoodByeButton", 4);
			emotes.LaughButton = Emote("LaughButton", 5);
			emotes.WellPlayedButton = Emote("WellPlayedButton", 6);
			emotes.ThanksButton = Emote("ThanksButton", 7);
			emotes.ActivationButton = Btn(own, "EmotesButton", null);
			emotes.MsgBalloon = (RectTransform)Go("MsgBalloon", own).transform;
			var opp = emotes.OppSide = Go("OppSide", emotes.transform).transform;
			emotes.OppActivationButton = Btn(opp, "OppPortraitButton", null);
			var mute = Btn(opp, "MuteButton", null);
			mute.gameObject.AddComponent<Image>();
			emotes.MuteButton = (RectTransform)mute.transform;
			emotes.OppMsgBalloon = (RectTransform)Go("OppMsgBalloon", opp).transform;
			emotes.ClickableBackground = Add<ClicableObject>(emotes.transform, "EmotesBackground");
		}

		/// <summary>The item card that a tap on an item of the sources opens; its "Blocker" closes it.</summary>
		static ItemDetailedViewShower Shower(params ItemClickable[] sources)
		{
			var shower = Share(Add<ItemDetailedViewShower>(canvas, "ItemDetailedViewShower"));
			shower.ItemSources = sources;
			shower.ItemDetailedView = Add<ItemDetailedView>(shower.transform, "ItemDetailedView", false);
			shower.Blocker = Btn(shower.transform, "Blocker", null, false);
			return shower;
		}

		// ---- the end screen ----

		/// <summary>
		/// The result (with "ScreenBlocker" and "ReplayButton"), the rank meter and the scrap screen
		/// ("RewardTapper", "ScrapOkButton", "QuitButton"), each shown by the end screen's clip for its trigger.
		/// </summary>
		static void EndScreen()
		{
			var end = Share(Add<EndScreenScript>(canvas, "EndScreen"));
			var blocker = Btn(end.transform, "ScreenBlocker", end.ScreenBlockerTapped, false).gameObject;
			var result = Go("Result", end.transform, false);
			end.HeroWidget = Add<EndScreenHeroWidgetScript>(result.transform, "EndScreenHero");
			var widget = end.GameResultWidget = Add<GameResultWidget>(result.transform, "GameResult");
			widget.StatusMessages = Enum.GetNames(typeof(GameResult))
				.Select((n, i) => Label(widget.transform, n + "Message", n.ToUpper()).rectTransform).ToArray();
			for (int i = 1; i < widget.StatusMessages.Length; i++)
			{
				widget.StatusMessages[i].gameObject.SetActive(false);
			}
			var replay = end.ReplayButton = Add<ReplayButton>(result.transform, "ReplayButton");
			replay.gameObject.AddComponent<Button>().onClick.AddListener(replay.Tapped);
			replay.NotActive = Go("NotActive", replay.transform, false);
			replay.InsideGlow = Go("InsideGlow", replay.transform);
			replay.OutsideGlow = Go("OutsideGlow", replay.transform, false);

			var meter = end.Awesometer = Add<Awesometer>(end.transform, "Awesometer", false);
			meter.gameObject.AddComponent<Animator>();
			meter.StarBoards = new[] { 3, 4, 5 }.Select(n => Go(n + "StarBoard", meter.transform, false)).ToArray();
			meter.Bar = Bar<VitalBar>(meter.transform, "RankBar");

			var scrap = end.ScrapScreen = Add<ScrapScreen>(end.transform, "ScrapScreen", false);
			scrap.ScrapWidget = ScrapCounter(scrap.transform);
			scrap.ScrapRewardText = Label(scrap.transform, "ScrapReward", "0");
			scrap.ScrapIcon = Go("ScrapIcon", scrap.transform);
			scrap.LockerAnimator = Add<Animator>(scrap.transform, "Locker");
			scrap.RewardTapper = Btn(scrap.transform, "RewardTapper", scrap.OnRewardTapped);
			scrap.RewardTapper.interactable = false;
			scrap.OkButton = Btn(scrap.transform, "ScrapOkButton", end.ScrapScreeOKButtonTapped);
			Btn(scrap.transform, "QuitButton", () => end.RoomChanges.Quit());

			var clip = Clip.Of(end.gameObject.AddComponent<Animator>());
			clip.On["ShowResult"] = _ =>
			{
				result.SetActive(true);
				blocker.SetActive(true);
			};
			clip.On["ShowAwesometer"] = _ => meter.gameObject.SetActive(true);
			clip.On["ShowScrapScreen"] = _ =>
			{
				result.SetActive(false);
				blocker.SetActive(false);
				meter.gameObject.SetActive(false);
				scrap.gameObject.SetActive(true);
			};
		}

		/// <summary>A scrap counter of seven rollers (as the menu header's).</summary>
		static ScrapWidget ScrapCounter(Transform parent)
		{
			var scrap = Add<ScrapWidget>(parent, "ScrapWidget");
			scrap.ScrapRollers = Many<ScrapRoller>(scrap.transform, "Roller", 7);
			var digit = Prefab("ScrapDigit");
			foreach (var roller in scrap.ScrapRollers)
			{
				roller.ScrapDigitPrefab = digit;
				// ScrapRoller.Awake measures and then destroys its first child.
				Go("DigitTemplate", roller.transform);
			}
			return scrap;
		}

		// ---- the tutorial ----

		/// <summary>
		/// BattleSceneTutorialScript (inactive until "battlescene.tutorial") with its tips, in order: the
		/// welcome (tapped away), play the knife, the shield, the battery (each hidden by the play), tap an
		/// item, then close its card; the late tip is tapped away.
		/// </summary>
		static void Tutorial(HeroWidget own, HeroWidget opp, ItemClickable buildClicks)
		{
			var tutorial = Share(Add<BattleSceneTutorialScript>(canvas, "BattleSceneTutorial", false));
			tutorial.OwnHeroWidget = own;
			tutorial.OppHeroWidget = opp;
			tutorial.InteractionBlocker = Go("InteractionBlocker", tutorial.transform, false);
			TipScript Tip(string name, int round, bool tapToHide = false)
			{
				var tip = Add<TipScript>(tutorial.transform, name, false);
				tip.ShowOnRound = round;
				tip.gameObject.AddComponent<CanvasGroup>();
				tip.Objects = new[] { Add<TextBoxScript>(tip.transform, name + "Text").transform };
				if (tapToHide)
				{
					tip.gameObject.AddComponent<Button>().onClick.AddListener(tip.Hide);
				}
				return tip;
			}
			T With<T>(TipScript tip) where T : Component => tip.gameObject.AddComponent<T>();
			var knife = Tip("TipPlayKnife", 0);
			var shield = Tip("TipPlayShield", 1);
			var battery = Tip("TipPlayBattery", 2);
			var describe = Tip("TipItemDescription", 3);
			var dismiss = Tip("TipDismissDescription", 3);
			With<TeachToPlay>(knife);
			With<TeachToPlay>(shield);
			With<TeachToPlay>(battery);
			With<TeachItemDescription>(describe).BuildWidget = buildClicks;
			With<TapAnywhereToDismissDescription>(dismiss);
			tutorial.Tips = new[] { Tip("TipWelcome", 0, true), knife, shield, battery, describe, dismiss };
			tutorial.LateTip = Tip("TipLate", 4, true);
			Add<BattleSceneTutorialCheck>(canvas, "BattleSceneTutorialCheck").Tutorial = tutorial;
		}

		// ---- prefabs ----

		/// <summary>The battle's Resources prefabs and prefab fields.</summary>
		static partial void PrefabBuilder(string path, ref Func<GameObject> build)
		{
			switch (path)
			{
				case "OwnBalloon":
				case "OpponentBalloon":
					build = () =>
					{
						var balloon = Go(path);
						Label(balloon.transform, "BalloonText");
						return balloon;
					};
					break;
				case "ItemFrame":
					build = () => Frame(Go(path), false).gameObject;
					break;
				case "StatusEffectSprite":
					build = () => EffectSprite(null).gameObject;
					break;
				case "StatusEffectLabel":
					build = () =>
					{
						var label = Go(path).AddComponent<StatusEffectLabel>();
						label.TitleText = Label(label.transform, "TitleText");
						label.DescriptionText = Label(label.transform, "DescriptionText");
						label.StatusEffectSprite = EffectSprite(label.transform);
						return label.gameObject;
					};
					break;
			}
		}

		static StatusEffectSprite EffectSprite(Transform parent)
		{
			var sprite = Add<StatusEffectSprite>(parent, "StatusEffectSprite");
			sprite.Icon = sprite.gameObject.AddComponent<Image>();
			sprite.DurationText = Label(sprite.transform, "Duration");
			return sprite;
		}
	}
}
