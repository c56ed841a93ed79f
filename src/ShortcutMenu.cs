/*
 * Runs the main scene's bottom shortcut bar, which turns button taps into MainSceneState requests
 * that listeners receive through OnUserStateChange. SetState receives the state actually entered,
 * lights that button and its page bullet, and records it as the last tap. Double taps and repeated
 * taps cycle a button between its numbered states. The TV button shows a rewarded video and keeps
 * a PlayerPrefs flag under tvkey, so the scrap grant is sent again on reconnect until a scrap
 * change clears the flag. Going offline hides the bar and blocks input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class ShortcutMenu : MonoBehaviour
{

	public SwipeGesture MainMenuSwiper;
	public RectTransform Blocker;
	public Button CharacterButton, InventoryButton, PlayButton, ShopButton, TvButton;
	public TvTime tvtime;

	public event Action<MainSceneState> OnUserStateChange;

	/// <summary>
	/// The button lit by the last SetState, which is switched off again when the next state
	/// arrives.
	/// </summary>
	private Button lastHighlightedButton;
	/// <summary>
	/// Filled in Start, so taps before Start cannot be mapped. Only the first page of Play and Shop
	/// is listed, and TvButton has no entry.
	/// </summary>
	private Dictionary<Button, MainSceneState> buttonsToState;
	private bool hidden;
	public bool Hidden
	{
		get { return hidden; }
		set
		{
			// Assigning the same value does nothing, so a hide or show animation is never
			// restarted for no reason.
			if (hidden != value)
			{
				hidden = value;
				if (hidden)
				{
					Hide();
				}
				else
				{
					Show();
				}
			}
		}
	}
	private MainSceneSounds Sounds;
	private float lastTapTime;
	private Button lastButtonTapped;
	private MainSceneState currentState;
	private Tween showHideTween;


	public const string tvkey = "看广告";

	void Start()
	{
		Sounds = FindObjectOfType<MainSceneSounds>();
		buttonsToState = new Dictionary<Button, MainSceneState>()
		{
			{CharacterButton, MainSceneState.Character},
			{InventoryButton, MainSceneState.Inventory},
			{PlayButton, MainSceneState.Play1},
			{ShopButton, MainSceneState.Shop1},
		};
		Singleton<ConnectionHandling.ConnectionHandler>.Instance.OnlineStatusChanged += OnOnlineStatusChanged;
		// Applies the current connection status once, because the event only reports later
		// changes.
		OnOnlineStatusChanged(Singleton<ConnectionHandling.ConnectionHandler>.Instance.IsOnline);
		Singleton<EconomyService>.Instance.Scrap.Subscribe(OnScrapChanged);
	}

	void OnDestroy()
	{
		Singleton<Logger>.Instance.Log("ShortcutMenu OnDestroy");
		Singleton<ConnectionHandling.ConnectionHandler>.Instance.OnlineStatusChanged -= OnOnlineStatusChanged;
		Singleton<EconomyService>.Instance.Scrap.Unsubscribe(OnScrapChanged);
	}

	public void SetState(MainSceneState state)
	{
		currentState = state;
		// Turns off the old button first, with the default Intro state, so all its bullets end up
		// off.
		SetUpButton(false, lastHighlightedButton);
		switch (state)
		{
			case MainSceneState.Character:
				lastHighlightedButton = CharacterButton;
				break;
			case MainSceneState.Inventory:
				lastHighlightedButton = InventoryButton;
				break;
			case MainSceneState.Play1:
			case MainSceneState.Play2:
				lastHighlightedButton = PlayButton;
				break;
			case MainSceneState.Shop1:
			case MainSceneState.Shop2:
				lastHighlightedButton = ShopButton;
				break;
		}
		SetUpButton(true, lastHighlightedButton, state);
		lastButtonTapped = lastHighlightedButton;
	}

	/// <summary>
	/// Leaving state at its Intro default clears every bullet and lights none. TransitionMove is
	/// replaced by the button's own mapped state. Child 0 of Bullets marks page 1 and child 1 marks
	/// page 2.
	/// </summary>
	private void SetUpButton(bool on, Button button, MainSceneState state = MainSceneState.Intro)
	{
		if (button == null)
		{
			return;
		}
		if (state == MainSceneState.TransitionMove)
		{
			state = buttonsToState[button];
		}
		button.GetComponent<ShortcutMenuButtonScript>().Toggle();
		Transform bullets = button.transform.Find("Bullets");
		if (bullets == null)
		{
			return;
		}
		foreach (Transform bullet in bullets)
		{
			bullet.Find("on").gameObject.SetActive(false);
			bullet.Find("off").gameObject.SetActive(true);
		}
		if (!on)
		{
			return;
		}
		switch (state)
		{
			case MainSceneState.Play1:
				bullets.GetChild(0).Find("off").gameObject.SetActive(false);
				bullets.GetChild(0).Find("on").gameObject.SetActive(true);
				break;
			case MainSceneState.Play2:
				bullets.GetChild(1).Find("off").gameObject.SetActive(false);
				bullets.GetChild(1).Find("on").gameObject.SetActive(true);
				break;
			case MainSceneState.Shop1:
				bullets.GetChild(0).Find("off").gameObject.SetActive(false);
				bullets.GetChild(0).Find("on").gameObject.SetActive(true);
				break;
			case MainSceneState.Shop2:
				bullets.GetChild(1).Find("off").gameObject.SetActive(false);
				bullets.GetChild(1).Find("on").gameObject.SetActive(true);
				break;
		}
	}
	private void OnScrapChanged(int newScrap)
	{


		// A scrap change counts as confirmation of a pending ad reward. The analytics event is
		// then logged once and the flag is removed, which stops the resend in
		// OnOnlineStatusChanged.
		if (PlayerPrefs.HasKey(tvkey))
		{
			Singleton<AnalyticsService>.Instance.EarnScrap(AdManager.jiangli, tvkey);
			PlayerPrefs.DeleteKey(tvkey);
		}

	}

	public void OnButtonClicked(Button button)
	{
		if (button == TvButton)
		{

			print("tv");
            if (AdManager.CanShowRewardedVideo(AdManager.adSeconds, "1"))
            {

                // Stores the flag and saves PlayerPrefs before the server command is sent. If the
                // connection is lost, the grant can then be sent again later.
                AdManager.ShowRewardedVideo(i =>
                   {
                       tvtime.StartTime();

                       PlayerPrefs.SetInt(tvkey, AdManager.jiangli);
                       PlayerPrefs.Save();
                       ExtensionCommand cmd = new ExtensionCommand("shop.real_money_scrap_bought");

                       cmd.Params["amount"] = AdManager.jiangli;
                       Singleton<Server>.Instance.Send(cmd);
                   }, "1");
            }
			return;
		}

		if (!buttonsToState.ContainsKey(button))
		{
			return;
		}
		MainSceneState newState = buttonsToState[button];
		// Cycling applies only to a second tap on the same button while its Bullets object is
		// active. Any other tap requests that button's base state.
		if (lastButtonTapped != null)
		{
			float lastTapTimeDelta = Time.time - lastTapTime;
			if (lastButtonTapped == button && lastButtonTapped.transform.Find("Bullets") != null && lastButtonTapped.transform.Find("Bullets").gameObject.activeSelf)
			{
				// A double tap inside 0.2 s jumps straight to page 2. For example, Shop1 becomes
				// "Shop" + 2, which is Shop2. If no such state exists, the current state is kept.
				if (lastTapTimeDelta < 0.2f)
				{
					string stateName = currentState.ToString();
					stateName = stateName.Substring(0, stateName.Length - 1) + 2;
					try
					{
						newState = (MainSceneState) Enum.Parse(typeof(MainSceneState), stateName);
					}
					catch (ArgumentException)
					{
						newState = currentState;
					}

				}
				else
				{
					// A slower repeat moves up one page. Play1 becomes Play2. Play2 gives "Play3",
					// which fails to parse, so the digit is reset and the result is Play1.
					string stateName = currentState.ToString();
					char lastChar = stateName.Last();
					int number = (int) Char.GetNumericValue(lastChar);
					stateName = stateName.Substring(0, stateName.Length - 1) + (number + 1);
					try
					{
						newState = (MainSceneState) Enum.Parse(typeof(MainSceneState), stateName);
					}
					catch (ArgumentException)
					{
						stateName = stateName.Substring(0, stateName.Length - 1) + 1;
						newState = (MainSceneState) Enum.Parse(typeof(MainSceneState), stateName);
					}
				}
			}
		}
		Sounds.PlayButtonClick();
		RaiseOnUserStateChange(newState);
		// The time and button are recorded after the event is raised. The next tap compares
		// against them to detect a double tap.
		lastTapTime = Time.time;
		lastButtonTapped = button;
	}

	private void RaiseOnUserStateChange(MainSceneState state)
	{
		if (OnUserStateChange != null)
		{
			OnUserStateChange(state);
		}
	}

	public void DisableStateChanges()
	{
		if (Blocker == null)
		{
			return;
		}
		// Hides the bar and turns on the blocker, which covers the buttons. It also stops the
		// swipe gesture from changing screens.
		Hidden = true;
		Blocker.gameObject.SetActive(true);
		MainMenuSwiper.DisabledUpdates = true;
	}

	public void EnableStateChanges()
	{
		Hidden = false;
		Blocker.gameObject.SetActive(false);
		MainMenuSwiper.DisabledUpdates = false;
	}

	private void OnOnlineStatusChanged(bool online)
	{
		// Sends a reward that was watched but not yet confirmed by a scrap change, each time the
		// connection comes back while the flag is still set.
		if (online && PlayerPrefs.HasKey(tvkey))
		{
			Debug.LogWarning("广告补发！");
			ExtensionCommand cmd = new ExtensionCommand("shop.real_money_scrap_bought");

			cmd.Params["amount"] = AdManager.jiangli;
			Singleton<Server>.Instance.Send(cmd);

		}

		if (online)
		{
			EnableStateChanges();
		}
		else
		{
			DisableStateChanges();
		}
	}

	private void Show()
	{
		if (showHideTween != null)
		{
			// Killing the tween with completion jumps it to its end position before the new tween
			// starts, so a reversed animation begins from a known anchor.
			showHideTween.Kill(true);
		}
		showHideTween = transform.ToRect().DOAnchorPos(new Vector2(0, 90), 0.25f).OnComplete(() => { showHideTween = null; });
	}

	private void Hide()
	{
		if (showHideTween != null)
		{
			showHideTween.Kill(true);
		}
		// Lowers the bar by its own height from the shown y of 90. With a height of 120, for
		// example, the bar ends at y = -30.
		showHideTween = transform.ToRect().DOAnchorPos(new Vector2(0, 90 - transform.ToRect().GetHeight()), 0.25f).OnComplete(() => { showHideTween = null; });
	}

	private void OnAdRewarded(int rewardedCount)
	{
		tvtime.StartTime();

		PlayerPrefs.SetInt(tvkey, AdManager.jiangli);
		PlayerPrefs.Save();
		ExtensionCommand cmd = new ExtensionCommand("shop.real_money_scrap_bought");

		cmd.Params["amount"] = AdManager.jiangli;
		Singleton<Server>.Instance.Send(cmd);

	}
}
