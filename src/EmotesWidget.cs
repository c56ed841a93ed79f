/*
 * Lets the player send emotes to the opponent and shows the opponent's emotes, animating buttons,
 * balloons and the mute button with DOTween. Awake records the button home positions, wires the
 * click handlers and registers with the server. Receive queues incoming "emote.show" and
 * "emote.say" commands unless muted, and Update shows at most one every three seconds. Sending an
 * emote collapses the buttons, animates the chosen one into a balloon with voice-over, sends
 * "emote.send" and locks the buttons for CoolDownInterval seconds. SetOwnCharName and
 * SetOppCharName must run before any emote plays or the widget is destroyed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EmotesWidget : MonoBehaviour, ICommandReceiver
{
	public RectTransform HelloButton;
	public RectTransform ApologiseButton;
	public RectTransform MistakeButton;
	public RectTransform ThreatenButton;
	public RectTransform GoodByeButton;
	public RectTransform LaughButton;
	public RectTransform WellPlayedButton;
	public RectTransform ThanksButton;
	public Button ActivationButton;
	public Transform OwnSide;
	public RectTransform MsgBalloon;
	public Button OppActivationButton;
	public RectTransform MuteButton;
	public Transform OppSide;
	public RectTransform OppMsgBalloon;
	public ClicableObject ClickableBackground;
	public AudioSource AudioSrc;
	public float CoolDownInterval = 3f;

	private List<RectTransform> allButtons;
	/// <summary>
	/// Matched by index with allButtons; ShowEmoteButtons moves each button from the centre back to
	/// its entry here.
	/// </summary>
	private Vector2[] initialBtnPositions;
	/// <summary>
	/// False during the cooldown; buttons shown then appear at half alpha and stay
	/// non-interactable.
	/// </summary>
	private bool _buttonsEnabled = true;
	private bool _buttonsShown;
	private bool _isMuteBtnVisible;
	private bool _isMuted;
	private EmoteDefinitions _emoteDefsOwn;
	private EmoteDefinitions _emoteDefsOpp;
	private float MsgBalloonStartX;
	private float MsgBalloonStartY;
	private float OppMsgBalloonStartX;
	private float OppMsgBalloonStartY;
	/// <summary>
	/// Starts three seconds after Awake, so queued opponent emotes wait at least that long.
	/// </summary>
	private float nextEmoteTime;
	private Queue<ExtensionCommand> commandsQueue = new Queue<ExtensionCommand>();

	private void Awake()
	{
		allButtons = new List<RectTransform>() {
			HelloButton,
			ApologiseButton,
			MistakeButton,
			ThreatenButton,
			GoodByeButton,
			LaughButton,
			WellPlayedButton,
			ThanksButton
		};

		initialBtnPositions = new Vector2[allButtons.Count];
		for (var i = 0; i < allButtons.Count; i++) {
			var button = allButtons[i];
			initialBtnPositions[i] = button.anchoredPosition;
			// button is declared inside the loop body, so each listener captures its own button
			// rather than the last one.
			button.GetComponent<Button>().onClick.AddListener(() => PlayEmotion(button));
			button.gameObject.SetActive(false);
		}

		MsgBalloonStartX = MsgBalloon.anchoredPosition.x;
		MsgBalloonStartY = MsgBalloon.anchoredPosition.y;
		MsgBalloon.gameObject.SetActive(false);

		ActivationButton.onClick.AddListener(ToggleButtons);
		// A click on the background closes both the emote buttons and the mute button.
		ClickableBackground.Clicked += HideAllButtons;
		ClickableBackground.gameObject.SetActive(false);

		MuteButton.GetComponent<Button>().onClick.AddListener(ToggleMuteOpponent);
		MuteButton.gameObject.SetActive(false);

		OppMsgBalloonStartX = OppMsgBalloon.anchoredPosition.x;
		OppMsgBalloonStartY = OppMsgBalloon.anchoredPosition.y;
		OppMsgBalloon.gameObject.SetActive(false);

		OppActivationButton.onClick.AddListener(ToggleMuteBtnVisibility);
		nextEmoteTime = Time.time + 3f;

		Singleton<Server>.Instance.Subscribe(this);
	}

	/// <summary>
	/// Assumes both character names were set, because the definitions are dereferenced.
	/// </summary>
	private void OnDestroy()
	{
		Singleton<Server>.Instance.Unsubscribe(this);
		_emoteDefsOwn.Destroy();
		_emoteDefsOwn = null;
		_emoteDefsOpp.Destroy();
		_emoteDefsOpp = null;

		foreach (var button in allButtons)
		{
			button.GetComponent<Button>().onClick.RemoveAllListeners();
		}

		MuteButton.GetComponent<Button>().onClick.RemoveAllListeners();
		ActivationButton.onClick.RemoveAllListeners();
		ClickableBackground.Clicked -= HideAllButtons;
		OppActivationButton.onClick.RemoveAllListeners();
	}

	private void Update()
	{
		TryPlayOppEmote();
	}

	private void HideAllButtons()
	{
		if (_buttonsShown) { HideEmoteButtons(); }
		if (_isMuteBtnVisible) { HideMuteBtn(); }
	}

	private void ToggleButtons()
	{
		if (_buttonsShown) {
			HideEmoteButtons();
		}
		else {
			ShowEmoteButtons();
		}
	}

	private void ShowEmoteButtons()
	{
		if (_buttonsShown) { return; }

		_buttonsShown = true;
		for (var i = 0; i < allButtons.Count; i++) {
			var button = allButtons[i];
			button.gameObject.SetActive(true);
			// Each button starts at the centre at scale zero and becomes interactable only when
			// its 0.3 s move completes, and only if no cooldown has begun by then.
			button.anchoredPosition = Vector2.zero;
			button.localScale = Vector3.zero;
			button.GetComponent<Button>().interactable = false;
			// A zero-duration fade sets the alpha at once.
			button.GetComponent<Image>().DOFade(_buttonsEnabled ? 1f : 0.5f, 0f);
			button.GetComponentInChildren<Text>().DOFade(_buttonsEnabled ? 1f : 0.5f, 0f);

			button.DOScale(1f, 0.3f);
			button.DOAnchorPos(initialBtnPositions[i], 0.3f).OnComplete(() => {
				if (_buttonsEnabled) {
					button.GetComponent<Button>().interactable = true;
				}
			});
		}
		ClickableBackground.gameObject.SetActive(true);
	}

	/// <summary>
	/// The button at saveIndex stays visible so PlayEmotion can animate it, though it too becomes
	/// non-interactable; the default -1 hides all.
	/// </summary>
	private void HideEmoteButtons(int saveIndex = -1)
	{
		if (!_buttonsShown) { return; }

		_buttonsShown = false;
		for (var i = 0; i < allButtons.Count; i++) {
			var button = allButtons[i];
			button.GetComponent<Button>().interactable = false;
			if (saveIndex > -1 && saveIndex == i) { continue; }

			button.DOAnchorPos(Vector2.zero, 0.2f);
			button.DOScale(Vector2.zero, 0.2f).OnComplete(() => button.gameObject.SetActive(false));
		}

		// The background stays active while the mute button is open, because it also closes that.
		if (!_isMuteBtnVisible) {
			ClickableBackground.gameObject.SetActive(false);
		}
	}

	private void PlayVoiceOver(String snd)
	{
		// The clip is loaded by name from the Resources "voiceover" folder on each call.
		AudioSrc.PlayOneShot(Resources.Load<AudioClip>("voiceover/" + snd));
	}

	private void PlayEmotion(RectTransform button)
	{
		// Hiding first makes every button non-interactable at once, and clearing the flag keeps
		// buttons shown again before the cooldown starts non-interactable, which stops a double send.
		HideEmoteButtons(allButtons.IndexOf(button));
		_buttonsEnabled = false;
		String emoteName = button.name;

		// Grows to 1.7 in 0.1 s, holds 0.3 s, shrinks over 0.4 s; at 0.8 s the balloon and
		// voice-over appear.
		Sequence animBtn = DOTween.Sequence();
		animBtn.Append(button.DOScale(1.7f, 0.1f));
		animBtn.AppendInterval(0.3f);
		animBtn.Append(button.DOScale(0f, 0.4f));
		animBtn.AppendCallback(() => {
			button.gameObject.SetActive(false);
			var msgBalloon = Instantiate(Resources.Load("OwnBalloon")) as GameObject;
			msgBalloon.transform.SetParent(OwnSide);
			msgBalloon.transform.localScale = Vector3.one;
			msgBalloon.transform.ToRect().anchoredPosition = (new Vector2(MsgBalloonStartX, MsgBalloonStartY));
			ShowBalloonWithText(_emoteDefsOwn.GetLineForEmote(emoteName), msgBalloon.transform.ToRect());
			PlayVoiceOver(_emoteDefsOwn.GetSoundForEmote(emoteName));
		});

		animBtn.Play();

		// With CoolDownInterval 3, the buttons are greyed one second after the click and
		// re-enabled four seconds after it.
		Sequence freezeBtn = DOTween.Sequence();
		freezeBtn.AppendInterval(1.0f);
		freezeBtn.AppendCallback(() =>  EnableButtons(false));
		freezeBtn.Play();

		Sequence unfreezeBtn = DOTween.Sequence();
		unfreezeBtn.AppendInterval(1.0f + CoolDownInterval);
		unfreezeBtn.AppendCallback(() => EnableButtons(true));
		unfreezeBtn.Play();

		// Sent at the click, not after the animation finishes.
		ExtensionCommand cmd = new ExtensionCommand("emote.send");
		cmd.Params.Add("name", emoteName);
		Singleton<Server>.Instance.Send(cmd);

        Singleton<AnalyticsService>.Instance.EmotePlayed(emoteName);
    }

    private void ShowBalloonWithText(String text, RectTransform balloon)
	{
		balloon.gameObject.SetActive(true);
		balloon.GetComponentInChildren<Text>().text = text;
		balloon.localScale = Vector3.zero;

		Sequence sq = DOTween.Sequence();
		sq.Append(balloon.DOScale(1.3f, 0.3f));
		sq.Append(balloon.DOScale(0.8f, 0.1f));
		sq.Append(balloon.DOScale(1.15f, 0.1f));
		sq.Append(balloon.DOScale(1.0f, 0.1f));
		// Bounce 0.6 s, hold 3 s, shrink 0.3 s, then the balloon is destroyed, about 3.9 s in all.
		sq.AppendInterval(3);
		sq.Append(balloon.DOScale(0f, 0.3f));
		sq.AppendCallback(() =>  {
			balloon.gameObject.SetActive(false);
			Destroy(balloon.gameObject);
		});
	}

	private void EnableButtons(bool isEnabled)
	{
		_buttonsEnabled = isEnabled;
		foreach (var button in allButtons)
		{
			// Hidden buttons are skipped; they pick up the alpha from _buttonsEnabled when next
			// shown.
			if (!button.gameObject.activeSelf) { continue; }
			button.GetComponent<Button>().interactable = isEnabled;
			button.GetComponent<Image>().DOFade(isEnabled ? 1 : 0.5f, 0.1f);
			button.GetComponentInChildren<Text>().DOFade(isEnabled ? 1 : 0.5f, 0.1f);
		}
	}

	private void ShowMuteBtn()
	{
		if (_isMuteBtnVisible) { return; }

		_isMuteBtnVisible = true;
		MuteButton.gameObject.SetActive(true);
		MuteButton.localScale = Vector3.zero;

		Sequence animBtn = DOTween.Sequence();
		// The negative x scale mirrors the mute button horizontally at every step.
		animBtn.Append(MuteButton.DOScale(new Vector3(-1.3f, 1.3f, 1.3f), 0.3f));
		animBtn.Append(MuteButton.DOScale(new Vector3(-0.8f, 0.8f, 0.8f), 0.1f));
		animBtn.Append(MuteButton.DOScale(new Vector3(-1.15f, 1.15f, 1.15f), 0.1f));
		animBtn.Append(MuteButton.DOScale(new Vector3(-1.0f, 1.0f, 1.0f), 0.1f));
		ClickableBackground.gameObject.SetActive(true);
	}

	private void HideMuteBtn()
	{
		if (!_isMuteBtnVisible) { return; }

		_isMuteBtnVisible = false;
		MuteButton.DOScale(0f, 0.3f).OnComplete(() => MuteButton.gameObject.SetActive(false));
		if (!_buttonsShown) {
			ClickableBackground.gameObject.SetActive(false);
		}
	}

	private void ToggleMuteBtnVisibility()
	{
		if (_isMuteBtnVisible) {
			HideMuteBtn();
		}
		else {
			ShowMuteBtn();
		}
	}

	private void ToggleMuteOpponent()
	{
		_isMuted = !_isMuted;
		// The "muteOff" sprite is shown while muted.
		var muteSprt = Resources.Load<Sprite>(_isMuted ? "muteOff" : "mute");
		MuteButton.GetComponent<Image>().sprite = muteSprt;

		// The mute button hides itself one second after a toggle.
		Sequence animBtn = DOTween.Sequence();
		animBtn.AppendInterval(1f);
		animBtn.AppendCallback(() => HideMuteBtn());
	}

	public void SetOwnCharName(String value)
	{
		// Enum.Parse throws ArgumentException if value is not a Character name.
		_emoteDefsOwn = new EmoteDefinitions((Character) Enum.Parse(typeof(Character), value), this);
	}

	public void SetOppCharName(String value)
	{
		_emoteDefsOpp = new EmoteDefinitions((Character) Enum.Parse(typeof(Character), value), this);
	}

	private void TryPlayOppEmote()
	{
		// Limits opponent balloons to one per three seconds; further commands wait in the queue.
		if (nextEmoteTime > Time.time) { return; }
		if (commandsQueue.Count == 0) { return; }

		nextEmoteTime = Time.time + 3f;
		var command = commandsQueue.Dequeue();

		// Receive queues only these two command names, so one of the branches below applies to
		// each dequeued command.
		var msgBalloon = Instantiate(Resources.Load("OpponentBalloon")) as GameObject;
		msgBalloon.transform.SetParent(OppSide);
		msgBalloon.transform.localScale = Vector3.one;
		msgBalloon.transform.ToRect().anchoredPosition = (new Vector2(OppMsgBalloonStartX, OppMsgBalloonStartY));

		if (command.Cmd == "emote.show") {
			String emoteName = (String) command.Params["name"];
			ShowBalloonWithText(_emoteDefsOpp.GetLineForEmote(emoteName), msgBalloon.transform.ToRect());
			PlayVoiceOver(_emoteDefsOpp.GetSoundForEmote(emoteName));
		} else if (command.Cmd == "emote.say") {
			String text = (String) command.Params["text"];
			ShowBalloonWithText(text, msgBalloon.transform.ToRect());
		}
	}

	public bool Receive(Command command)
	{
		var cmd = command as ExtensionCommand;

		if (cmd != null && (cmd.Cmd == "emote.show" || cmd.Cmd == "emote.say")) {
			// While muted, commands are dropped yet still reported as handled; those queued before
			// muting still play.
			if (!_isMuted) {
				commandsQueue.Enqueue(cmd);
			}
			return true;
		}
		return false;
	}
}
