/*
 * Runs a play screen that unlocks the pit and the daily quests once enough encounters are passed,
 * gates arena entry on scrap and server state, toggles a proving-grounds tip and handles PvP
 * matchmaking. Player actions send extension commands to the server, and Receive handles the
 * matching replies. The header and shortcut menu stay locked while a search runs until
 * ResetButtons restores them.
 */
using System.Collections;
using ConnectionHandling;
using DG.Tweening;
using Sfs2X.Core;
using UnityEngine;
using UnityEngine.UI;

public class Play2 : MonoBehaviour, ICommandReceiver
{
    public MainMenuHeader Header;
    public ShortcutMenu ShortcutMenu;
    public BattleHat BattleHat;
    public DailyQuestsWidget DailyQuestsWidget;

    public SceneManager SceneManager;
    public GameObject PitBarrier;
    public GameObject ClickBlocker;
    public TauntBubble SpeechBubble;
    public GameObject ProvingGroundsTip;
    public Button LookingForPlayerButton;
    public Text RankText;
    public Text OppNameText;
    public Image PortraitImage;
    public Animator ArenaAnimator;
    public OppSearch OppSearch;

    private MainSceneSounds sounds;


    /// <summary>
    /// Stays None until the first search. It is set by OnSearchButtonClicked and by the
    /// opponent_found reply, and OnCancelClick reads it to choose which cancel to send.
    /// </summary>
    private Status status;


    /// <summary>
    /// Filled from the arena.get_arena_info reply. When true, EnterArenaScene skips the scrap check
    /// and the cost popup.
    /// </summary>
    private bool inArena = false;

    private void Start()
    {
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Play2 Start");
        sounds = FindObjectOfType<MainSceneSounds>();
        Singleton<ProvingGroundsService>.Instance.EncountersInfo.Once(_ =>
        {
            Singleton<Logger>.Instance.Log(LogTag.PlayScene, "EncountersInfo.Once");
            Singleton<ProvingGroundsService>.Instance.EncountersPassed.Once(progress =>
            {
                // Example: progress 3 keeps the barrier and click blocker up and the quest panel
                // hidden, while progress 4 or more clears them and initializes the quests.
                var isPitLocked = progress < 4;
                SetPitBarrier(isPitLocked);
                if (!isPitLocked)
                {
                    DailyQuestsWidget.gameObject.SetActive(true);
                    DailyQuestsWidget.Init();
                }
            });
        });
        SceneManager.StateChanged += OnSceneManagerStateChanged;
        Singleton<Server>.Instance.Subscribe(this);
        Singleton<ConnectionHandler>.Instance.OnlineStatusChanged +=
            OnOnlineStatusChanged;
        // Called once with the current state, so arena info is also requested when the connection
        // was already online before this subscription.
        OnOnlineStatusChanged(Singleton<ConnectionHandler>.Instance.IsOnline);
    }

    private void OnDestroy()
    {
        Singleton<Server>.Instance.Unsubscribe(this);
        Singleton<ConnectionHandler>.Instance.OnlineStatusChanged -=
            OnOnlineStatusChanged;
    }

    private void Update()
    {
        // Checked every frame so the scene sounds stop as soon as the console starts closing.
        if (OppSearch.IsClosing()) {
            sounds.StopSounds();
        }
    }

    private void OnOnlineStatusChanged(bool isOnline)
    {
        if (isOnline) {
            // Asks the server whether the player is already in the arena, and the reply sets
            // inArena.
            Singleton<Server>.Instance.Send(new ExtensionCommand("arena.get_arena_info"));
        }
    }

    public void EnterArenaScene()
    {
        // A player already in the arena goes straight to the arena scene with no cost or popup.
        if (inArena) {
            StartCoroutine(LoadArenaWithAnimation());
            return;
        }

        // At least 3000 scrap is needed, as both popups say.
        if (Singleton<EconomyService>.Instance.Scrap.Value < 3000) {
            PopupShower
                .CreatePopup()
                .SetTitle(Localization.Translate("Insufficient Scrap"))
                .SetMessage(Localization.Translate("You need to have at least 3000 scraps to enter Arena."))
                .SetMode(ButtonsMode.CloseButton);
            return;
        }

        // Confirming only sends arena.enter_arena. The scene loads later, when the server's reply
        // reaches Receive.
        PopupShower
            .CreatePopup()
            .SetTitle(Localization.Translate("Enter Arena"))
            .SetMessage(Localization.Translate("You need at least 3000 scraps to enter Arena. Arena costs 100 scraps?"))
            .SetMode(ButtonsMode.TwoButtons)
            .Show(ok => {
                if (ok) {
                    Singleton<Server>.Instance.Send(new ExtensionCommand("arena.enter_arena"));
                    // The 100-scrap spend is recorded when the request is sent, before any server
                    // reply.
                    Singleton<AnalyticsService>.Instance.SpendScrap(100, "进入竞技场", 1);
                }
            });
    }

    public IEnumerator LoadArenaWithAnimation() {
        ArenaAnimator.SetTrigger("Enter");
        // The scene loads only after the animator reaches OpenArena_Opened, so the entry animation
        // plays out first.
        yield return StartCoroutine(ArenaAnimator.WaitForState("OpenArena_Opened"));
        SceneLoader.LoadScene("ArenaScene");
    }

    public void AskJack()
    {
        // Acts as a toggle. An open tip animates out and deactivates at the end, while a closed
        // one shows the taunt, plays the deny sound and animates in.
        if (ProvingGroundsTip.gameObject.activeSelf)
        {
            ProvingGroundsTip.transform.xDOHide(0.25f).OnComplete(() =>
            {
                ProvingGroundsTip.gameObject.SetActive(false);
            });
        }
        else
        {
            SpeechBubble.ShowTauntBubble("You have to beat me, before you can venture into the wild");
            sounds.PlayDenyProvingGroundsAccess();
            ProvingGroundsTip.gameObject.SetActive(true);
            ProvingGroundsTip.transform.xDOShow(0.25f);
        }
    }

    public void TappedOnArrow()
    {
        SceneManager.SetState(MainSceneState.Play1, true);
    }

    private void OnSceneManagerStateChanged(MainSceneState state)
    {
        // Leaving Play2 hides an open tip so it doesn't stay up in another state.
        if (state != MainSceneState.Play2 && ProvingGroundsTip.gameObject.activeSelf) {
            ProvingGroundsTip.transform.xDOHide(0.25f).OnComplete(() => ProvingGroundsTip.gameObject.SetActive(false));
        }
    }

    private void SetPitBarrier(bool isPitLocked)
    {
        // The barrier and the click blocker are always shown or hidden together.
        PitBarrier.SetActive(isPitLocked);
        ClickBlocker.gameObject.SetActive(isPitLocked);
    }

    //PVP STUFF STARTS HERE
    public void OnSearchButtonClicked()
    {
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "PvP LookForOpponent");
        // These stay locked until ResetButtons, which runs on a cancel by the player or by the
        // server.
        ShortcutMenu.DisableStateChanges();
        Header.Interactive = false;
        Singleton<Server>.Instance.Send(new ExtensionCommand("match.join"));
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Send PvP MatchJoin");
        status = Status.LookingForOpponent;
        OppSearch.Open();
        Singleton<AnalyticsService>.Instance.StartedLookingForMatch();
    }

    public void OnCancelClick()
    {
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "OnCancelClick");
        ResetButtons();
        OppSearch.Close();
        // The status picks the cancel: after an opponent was found the pairing is cancelled, and
        // during a search the search is. With status None, only the local reset and close happen.
        if (status == Status.OpponentFound)
        {
            Singleton<Server>.Instance.Send(new ExtensionCommand("match.cancel_opponent"));
            Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Send MatchCancelOpp");
            Singleton<AnalyticsService>.Instance.CancelledMatchOpponent();
        }
        else if (status == Status.LookingForOpponent)
        {
            Singleton<Server>.Instance.Send(new ExtensionCommand("match.cancel_searching"));
            Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Send MatchCancelSearching");
            Singleton<AnalyticsService>.Instance.CancelledLookingForMatch();
        }
    }

    private void ResetButtons()
    {
        Singleton<Logger>.Instance.Log(LogTag.PlayScene, "ResetButtons");
        LookingForPlayerButton.gameObject.SetActive(true);
        ShortcutMenu.EnableStateChanges();
        Header.Interactive = true;
    }

    public bool Receive(Command command)
    {
        // Only extension responses are handled, and any other command type returns false.
        if (command.Type == SFSEvent.EXTENSION_RESPONSE)
        {
            var cmd = (command as ExtensionCommand);
            // A match.join reply starts the duel. The game room, if already joined, tells whether
            // the opponent is a bot, and the reply's parameters build the battle hat settings for
            // the battle scene.
            if (cmd.Cmd == "match.join")
            {
                Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Received MatchJoin");
                var gameRoom = Singleton<RoomService>.Instance.FindGameRoomSelf();
                var isBot = false;
                if (gameRoom != null)
                {
                    // Expects the room to carry an isBot variable; a missing one would fail on the
                    // null result.
                    isBot = gameRoom.GetVariable("isBot").GetBoolValue();
                    Singleton<Logger>.Instance.Log(LogTag.PlayScene, "GameRoom found, isBot = " + isBot);
                }
                else
                {
                    Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Still not in GameRoom");
                }
                var duelType = isBot ? DuelType.AGAINST_AI : DuelType.AGAINST_HUMAN;
                Singleton<AnalyticsService>.Instance.StartedDuel(duelType, -1);
                Header.Hidden = true;
                var battleHatSettings = BattleHatSettings.BattleHatSettingsFromData(cmd.Params);
                StartCoroutine(BattleHat.LoadBattleScene(battleHatSettings));
                return true;
            }
            else if (cmd.Cmd == "match.opponent_found")
            {
                Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Received MatchOppFound");
                // name, portrait and rank must be present with these types, or the casts throw.
                var name = (string)cmd.Params["name"];
                var portrait = (string)cmd.Params["portrait"];
                var rank = (int)cmd.Params["rank"];
                OppNameText.text = name;
                RankText.text = rank.ToString();
                PortraitImage.sprite = Singleton<PortraitsService>.Instance.LoadPortrait(portrait);
                status = Status.OpponentFound;
                Singleton<AnalyticsService>.Instance.EndLookingForMatch_Matched();
                // match.confirm is sent only after the portrait shuffle has ended.
                OppSearch.OpponentFound(portrait, () =>
                {
                    Singleton<Server>.Instance.Send(new ExtensionCommand("match.confirm"));
                    Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Send MatchConfirm");
                });
                return true;
            }
            else if (cmd.Cmd == "match.cancel_opponent")
            {
                Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Received MatchCancelOpp");
                // A server-side cancel unlocks the UI and logs the same analytics event as a
                // player cancelling a found opponent.
                ResetButtons();
                Singleton<AnalyticsService>.Instance.CancelledMatchOpponent();
                return true;
            }
            else if (cmd.Cmd == "match.confirm")
            {
                Singleton<Logger>.Instance.Log(LogTag.PlayScene, "Received MatchConfirm");
                return true;
            }
            else if (cmd.Cmd == "arena.enter_arena") {
                StartCoroutine(LoadArenaWithAnimation());
                return true;
            }
            else if (cmd.Cmd == "arena.get_arena_info") {
                inArena = (bool) cmd.Params["inArena"];
                return true;
            }
        }
        // Every other extension command returns false.
        return false;
    }

    private enum Status
    {
        None,
        LookingForOpponent,
        OpponentFound
    }
}
