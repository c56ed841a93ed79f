/*
 * Runs the proving grounds screen. Start subscribes to server commands, reads how many encounters
 * are passed, and sets the ladder's progress and first selection. Each ladder selection refreshes
 * the rewards panel, portrait, name and taunt, and enables fighting only for passed encounters and
 * the next one. Fighting sends the selected index to the server and slides the UI away. A later
 * match.join command then loads the battle scene, and OnDestroy removes the subscription Start
 * added.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SystemScripts.Items;
using System.Collections.Generic;

public class ProvingGroundsSceneUI : MonoBehaviour, ICommandReceiver
{
	public RectTransform Background;
	public EncounterLadder EncounterLadder;
	public RewardsPanel RewardsPanel;
	public Text CharacterName;
	public Image CharacterPortrait;
	public Button FightButton;
	public TauntBubble TauntBubble;
	public BattleHat BattleHat;
	public Animator FightButtonLightAnimator;

	public ProvingGroundsSounds Sounds;

	/// <summary>
	/// Holds the last index handled by OnEncounterSelected; the reward popups and the analytics
	/// call read it.
	/// </summary>
	private int selectionIndex;

	void Start()
	{
		Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "Start", null);
		Singleton<Server>.Instance.Subscribe(this);

		if (EncounterLadder != null)
		{
			// This subscription must come before SetSelectionIndex below, so that the first,
			// non-animated selection fills in the screen.
			EncounterLadder.EncounterSelected += OnEncounterSelected;
			Singleton<ProvingGroundsService>.Instance.EncountersPassed.Once((passed) =>
			{
				Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "EncountersPassed.Once passed = " + passed, null);
				EncounterLadder.SetProgress(passed);
				// Clamps to the last of 8 encounters, so after all 8 are passed the selection
				// stays on index 7.
				EncounterLadder.SetSelectionIndex(passed < 8 ? passed : 7);
			});
		}
	}
	void OnDestroy()
	{
		Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "OnDestroy", null);
		Singleton<Server>.Instance.Unsubscribe(this);
	}

	void OnEncounterSelected(int index)
	{
		Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "OnEncounterSelected index = " + index, null);

		if (Sounds != null)
			Sounds.PlaySound(Sounds.SelectOpponent);

		EncounterData encounter = Singleton<ProvingGroundsService>.Instance.GetEncounterAt(index);
		RewardsPanel.SetReward(encounter.scrap, encounter.portrait, encounter.item);
		CharacterName.text = Localization.Translate(encounter.name).ToUpper();
		CharacterPortrait.sprite = Resources.Load<Sprite>("CHARACTERS_psd/" + encounter.portrait);
		CharacterPortrait.SetNativeSize();

		// Progress picks the taunt: with progress 3, encounters 0–2 get defeated taunts, 3 gets
		// the next taunt, and 4 and up get before taunts.
		int progress = Singleton<ProvingGroundsService>.Instance.EncountersPassed.Value;
		Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "OnEncounterSelected progress = " + progress, null);
		if (index < progress)
		{
			// For passed encounters the panel slides a quarter of its width off to the left.
			HideRewardsPanel();
			TauntBubble.ShowTauntBubble(encounter.GetRandomTauntDefeated());
		}
		else if (index == progress)
		{
			ShowRewardsPanel();
			TauntBubble.ShowTauntBubble(encounter.GetRandomTauntNext());
		}
		else
		{
			ShowRewardsPanel();
			TauntBubble.ShowTauntBubble(encounter.GetRandomTauntBefore());
		}

		// Only passed encounters and the next one can be fought.
		bool isActive = index <= progress;
		FightButton.interactable = isActive;
		FightButtonLightAnimator.SetBool("Active", isActive);

		selectionIndex = index;
	}

	public void OnBackClick()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("screen", MainSceneState.Play1);
		Singleton<Server>.Instance.Send(new InternalCommand("mainscreen.focusscreen", data));
		SceneLoader.LoadScene("MainScene");
	}

	public void OnFightClick()
	{
		if (Sounds != null)
			Sounds.PlaySound(Sounds.FightTapped);

		// Disabling the button component stops further taps from sending another fight command.
		FightButton.enabled = false;

		ExtensionCommand command = new ExtensionCommand("proving_grounds.fight_encounter");
		command.Params["encounterIndex"] = EncounterLadder.GetSelectionIndex();
		Singleton<Server>.Instance.Send(command);
		Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "OnFightClick encounterIndex = " + command.Params["encounterIndex"], null);

		HideUI();
	}

	private void HideUI()
	{
		// Over 1.5 s, the rewards panel slides left by its width and the ladder slides right by
		// its width, while the background and portrait zoom to 1.5x.
		RewardsPanel.transform.ToRect().DOAnchorPos(new Vector2(-RewardsPanel.transform.ToRect().GetWidth(), 0), 1.5f);
		EncounterLadder.transform.ToRect().DOAnchorPos(new Vector2(EncounterLadder.transform.ToRect().GetWidth(), 0), 1.5f);
		Background.transform.DOScale(1.5f, 1.5f);
		CharacterPortrait.transform.DOScale(1.5f, 1.5f);
	}

	private void ShowRewardsPanel()
	{
		RewardsPanel.transform.ToRect().DOAnchorPos(new Vector2(0, 0), 0.5f);
	}
	private void HideRewardsPanel()
	{
		RewardsPanel.transform.ToRect().DOAnchorPos(new Vector2(-RewardsPanel.transform.ToRect().GetWidth() / 4, 0), 0.5f);
	}

	/// <summary>
	/// Returns true only for match.join, which marks it as handled; every other command returns
	/// false.
	/// </summary>
	public bool Receive(Command command)
	{
		ExtensionCommand extensionCommand = command as ExtensionCommand;
		if (extensionCommand != null && extensionCommand.Cmd == "match.join")
		{
			Singleton<AnalyticsService>.Instance.StartedDuel(DuelType.Pit, this.selectionIndex);

            Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "ProvingGroundsSceneUI MatchJoin Received", null);
            BattleHatSettings battleHatSettings = BattleHatSettings.BattleHatSettingsFromData(extensionCommand.Params);
			// Battle settings come from the command's parameters, and loading runs as a coroutine
			// on this object.
			StartCoroutine(BattleHat.LoadBattleScene(battleHatSettings));

			return true;
		}

		return false;
	}

	public void ShowScrap()
	{
		// Uses the index last selected, so the popup matches the encounter on display.
		int scrapReward = Singleton<ProvingGroundsService>.Instance.GetEncounterAt(selectionIndex).scrap;
        Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "ShowScrap scrapReward = " + scrapReward);
        // The amount sits inside a rich-text color tag so it stands out in the message.
        string message = string.Format("{0} <color={1}>{2}</color> {3}!", Localization.Translate("You will receiv"), "#ffc547ff", scrapReward, Localization.Translate("scrap"));
		PopupShower.CreatePopup()
			.SetTitle(Localization.Translate("Scrap Reward"))
			.SetMessage(message)
			.SetMode(ButtonsMode.CloseButton);
	}
	public void ShowPortrait()
	{
		string portraitReward = Localization.Translate(Singleton<ProvingGroundsService>.Instance.GetEncounterAt(selectionIndex).portrait);
        Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "ShowPortrait portraitReward = " + portraitReward);
        Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "ProvingGroundsSceneUI MatchJoin Received", null);
        string message = string.Format("{0} <color={1}>{2}</color> {3}!", Localization.Translate("You will receiv"), "#ffc547ff", portraitReward, Localization.Translate("portrait"));
		PopupShower.CreatePopup()
			.SetTitle(Localization.Translate("Portrait Reward"))
			.SetMessage(message)
			.SetMode(ButtonsMode.CloseButton);
	}
	public void ShowItem()
	{
		ItemData itemReward = Singleton<ProvingGroundsService>.Instance.GetEncounterAt(selectionIndex).item;
        Singleton<Logger>.Instance.Log(LogTag.ProvingGrounds, "ShowItem itemId = " + itemReward.ItemId);
        // Needs an ItemClickable on this same GameObject to show the item.
        GetComponent<ItemClickable>().RaiseItemClicked(itemReward);
	}
}
