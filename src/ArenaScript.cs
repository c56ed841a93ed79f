/*
 * Runs the arena lobby screen from server replies. Start subscribes to the server and, only when
 * ShouldAnimateResults is false, skips the intro animation and requests "arena.get_arena_info".
 * Receive turns that reply into the pouch tier, the wins arrow and counter and the defeat lights,
 * set instantly by UpdateResults or tweened by UpdateResultsAnim, and then either enables
 * searching and forfeit or switches to the claim-rewards state. The button handlers send join,
 * cancel, forfeit and claim commands. A "match.join" reply builds BattleHatSettings and hands them
 * to BattleHat, which loads the battle scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sfs2X.Core;
using Sfs2X.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ArenaScript : MonoBehaviour, ICommandReceiver
{
    /// <summary>
    /// When true, Start neither skips the intro nor requests arena info, and the next arena info
    /// reply plays the animated results. UpdateResultsAnim sets it back to false, so it applies to
    /// one reply only.
    /// </summary>
    public static bool ShouldAnimateResults = false;

    public BattleHat BattleHat;
    public RewardsWidget RewardsWidget;
    public Button SearchArenaButton;
    public Button ClaimRewardsButton;

    public GameObject WinsArrow;
    public GameObject ZeroWinsLight;
    public Text Wins;
    public GameObject[] Defeats;
    public GameObject RewardTable;
    public GameObject Pouch;
    public GameObject PouchShadow;
    public GameObject PouchParticles;
    public GameObject ForfeitOff;
    public GameObject ForfeitOn;

    public OppSearch OppSearch;

    /// <summary>
    /// Set when rewards are ready with zero wins. RewardsReceived then calls GoBack before showing
    /// the rewards.
    /// </summary>
    private bool rewardsWithNoWins;

    private int currentDefeats;

    /// <summary>
    /// Holds 13 arrow angles, one for each win count from 0 to 12, and is indexed directly by wins.
    /// For example, 6 wins gives 0 degrees and 12 wins gives -67.5.
    /// </summary>
    private float[] arrowZRotations = new float[] { 67.5f, 56.5f, 45.5f, 34.5f, 23.5f, 12.5f, 0f, -12.5f, -23.5f, -34.5f, -45.5f, -56.5f, -67.5f };
    /// <summary>
    /// pouchSizes, pouchTiers and pouchYLocations are parallel arrays indexed by pouchIndex =
    /// min(wins / 3, 3). For example, 7 wins gives index 2, which means scale 0.85, the "Gold"
    /// label and y 80.
    /// </summary>
    private float[] pouchSizes = new float[] { 0.5f, 0.7f, 0.85f, 1f };
    private string[] pouchTiers = new string[] { "Bronze", "Silver", "Gold", "Epic" };
    private float[] pouchYLocations = new float[] { 40, 65, 80, 95 };

    void Start()
    {
        Server.Instance.Subscribe(this);

        // Both buttons stay off until an arena info reply decides which of them applies.
        SearchArenaButton.interactable = false;
        ClaimRewardsButton.enabled = false;

        if (!ShouldAnimateResults)
        {
            // Results are shown without animation here, so the intro is skipped and the current
            // arena state is fetched right away.
            GetComponent<Animator>().SetBool("SkipIntroAnim", true);
            Server.Instance.Send(new ExtensionCommand("arena.get_arena_info"));
        }
    }

    void OnDestroy()
    {
        // Pairs with the Subscribe call in Start.
        Server.Instance.Unsubscribe(this);
    }

    public void GoBack()
    {
        Logger.Instance.Log(LogTag.CharacterSelect, "OnBackClick");
        // Asks the main screen to focus its Play2 state and then loads MainScene.
        InternalCommand cmd = new InternalCommand("mainscreen.focusscreen", new Dictionary<string, object>() { { "screen", MainSceneState.Play2 } });
        Server.Instance.Send(cmd);

        SceneLoader.LoadScene("MainScene");
    }

    public void LookForArenaOpponent()
    {
        // Search and forfeit stay disabled while the opponent search overlay is open.
        // CancelSearching undoes all three steps.
        OppSearch.Open();
        SearchArenaButton.interactable = false;
        EnableForfeit(false);

        ExtensionCommand cmd = new ExtensionCommand("arena_match.join_arena");
        Server.Instance.Send(cmd);

        Logger.Instance.Log(LogTag.PlayScene, "Send Arena Match Join");
    }

    public void ForfeitArena()
    {
        // The two-button popup passes ok; only on confirmation does it play the ArenaLost
        // animation and send the forfeit.
        PopupShower.CreatePopup()
            .SetTitle(Localization.Translate("Forfeit Arena"))
            .SetMessage(Localization.Translate("Are you sure you want to forfeit?"))
            .SetMode(ButtonsMode.TwoButtons)
            .Show(ok =>
            {
                if (ok)
                {
                    GetComponent<Animator>().SetTrigger("ArenaLost");
                    ExtensionCommand cmd = new ExtensionCommand("arena.arena_forfeit");
                    Server.Instance.Send(cmd);
                    Logger.Instance.Log(LogTag.PlayScene, "Send Arena Forfeit");
                }
            });
    }

    public void OnClaimRewards()
    {
        // The reply that Receive handles for this request is "arena.rewards_received", which
        // starts RewardsReceived.
        Server.Instance.Send(new ExtensionCommand("arena.claim_rewards"));
    }

    private IEnumerator RewardsReceived()
    {
        yield return null; // 1 frame delay

        // With zero wins GoBack runs first, yet the coroutine still goes on to show the rewards
        // and subscribe the handler.
        if (rewardsWithNoWins)
        {
            GoBack();
        }

        RewardsWidget.ShowRewards();
        // The handler is attached after ShowRewards and is added again on each call.
        RewardsWidget.RewardsFinished += () => { GoBack(); };
    }

    /// <summary>
    /// Returns true only for the three extension replies it handles. Any other extension reply and
    /// any non-extension command return false. The cast assumes that every EXTENSION_RESPONSE
    /// command is an ExtensionCommand.
    /// </summary>
    public bool Receive(Command command)
    {
        if (command.Type == SFSEvent.EXTENSION_RESPONSE)
        {
            ExtensionCommand escmd = command as ExtensionCommand;
            Debug.Log(escmd.Cmd);
            if (escmd.Cmd == "arena.get_arena_info")
            {
                // Not in an arena: the reply is consumed, but the search button stays disabled
                // from Start.
                if (!(bool)escmd.Params["inArena"]) return true;

                int wins = (int)escmd.Params["wins"];
                int defeats = (int)escmd.Params["loses"];

                // Wins 0–2 give index 0, 3–5 give 1, 6–8 give 2, and 9 or more give 3.
                int pouchIndex = Mathf.Min(wins / 3, 3);
                if (wins == 0)
                {
                    Pouch.gameObject.SetActive(false);
                }
                else
                {
                    Pouch.gameObject.SetActive(true);
                    Pouch.transform.localScale = new Vector3(pouchSizes[pouchIndex], pouchSizes[pouchIndex], 1);
                    // Hides every child of the pouch and then shows only the label whose name ends
                    // in the tier, for example "label_tierSilver".
                    foreach (Transform tier in Pouch.transform)
                    {
                        tier.gameObject.SetActive(false);
                    }
                    Pouch.transform.Find("label_tier" + pouchTiers[pouchIndex]).gameObject.SetActive(true);
                }

                // default does not animate it
                Sequence anim = DOTween.Sequence();
                if (ShouldAnimateResults)
                {
                    // Either way a sequence exists, so OnComplete below can be attached on both
                    // the animated and the instant path.
                    anim = UpdateResultsAnim(wins, defeats, pouchIndex, (bool)escmd.Params["lastMatchWon"]);
                }
                else
                {
                    UpdateResults(wins, defeats, pouchIndex);
                }

                // Rewards ready: search and forfeit lock, claim is enabled, and once any animation
                // finishes the ending trigger is chosen. Exactly 3 defeats plays ArenaLost; any
                // other count plays ArenaWon.
                if ((bool)escmd.Params["rewardsReady"])
                {
                    SearchArenaButton.interactable = false;
                    EnableForfeit(false);
                    ClaimRewardsButton.enabled = true;
                    anim.OnComplete(() =>
                    {
                        if (defeats != 3)
                        {
                            GetComponent<Animator>().SetTrigger("ArenaWon");
                        }
                        else
                        {
                            GetComponent<Animator>().SetTrigger("ArenaLost");
                        }
                        // A run with no wins claims its rewards automatically after the lost
                        // animation, with no press on the claim button.
                        if (wins == 0)
                        {
                            rewardsWithNoWins = true;
                            StartCoroutine(FinishAnimationsWithNoWins());
                        }
                    });
                }
                else
                {
                    SearchArenaButton.interactable = true;
                    EnableForfeit(true);
                }
                return true;
            }
            else if (escmd.Cmd == "arena.rewards_received")
            {
                // Disabled so the claim button cannot send another claim while the rewards are
                // shown.
                ClaimRewardsButton.enabled = false;
                StartCoroutine(RewardsReceived());
                return true;
            }
            else if (escmd.Cmd == "match.join")
            {
                Logger.Instance.Log(LogTag.PlayScene, "Received MatchJoin");

                BattleHatSettings settings = BattleHatSettings.BattleHatSettingsFromData(escmd.Params);

                // The callback runs when the search overlay has finished presenting the opponent.
                // If no game room is found yet, isBot stays false and the duel is reported as
                // Arena_pvp.
                OppSearch.OpponentFound(settings.OppInfo.Portrait.ToString(), () =>
                {
                    Room gameRoom = RoomService.Instance.FindGameRoomSelf();
                    bool isBot = false;

                    if (gameRoom != null)
                    {
                        isBot = gameRoom.GetVariable("isBot").GetBoolValue();
                        Logger.Instance.Log(LogTag.PlayScene, $"GameRoom found, isBot = {isBot}");
                    }
                    else
                    {
                        Logger.Instance.Log(LogTag.PlayScene, $"Still not in GameRoom");
                    }

                    DuelType duelType = isBot ? DuelType.Arena_pve : DuelType.Arena_pvp;

                    AnalyticsService.Instance.StartedDuel(duelType, -1);

                    // BattleHat keeps these settings in its static Settings and then loads
                    // BattleScene.
                    StartCoroutine(BattleHat.LoadBattleScene(settings));
                });
                return true;
            }
        }
        else
        {
            // Non-extension commands are not handled here; they return false whether or not they
            // are InternalCommands.
            InternalCommand internalCommand = command as InternalCommand;
            if (internalCommand == null)
            {
                return false;
            }
        }
        return false;
    }

    public void CancelSearching()
    {
        // Reverses LookForArenaOpponent: the buttons come back, the overlay closes and the server
        // is told to stop searching.
        SearchArenaButton.interactable = true;
        EnableForfeit(true);
        OppSearch.Close();

        ExtensionCommand cmd = new ExtensionCommand("arena_match.cancel_searching_arena");
        Server.Instance.Send(cmd);
    }

    private IEnumerator FinishAnimationsWithNoWins()
    {
        // Waits until the animator reaches the ArenaLost_Idle state so the claim, and the screen
        // change it leads to, do not cut the lost animation short.
        yield return StartCoroutine(GetComponent<Animator>().WaitForState("ArenaLost_Idle"));

        // claim rewards after animation
        Server.Instance.Send(new ExtensionCommand("arena.claim_rewards"));
    }

    /// <summary>
    /// Clears ShouldAnimateResults, animates whichever side the last match changed and sets the
    /// other side instantly. With wins, it then appends the pouch drop: the shadow grows, and the
    /// pouch falls to its tier height while its stretched Y scale settles. The table sinks 120 ×
    /// size and then settles at 80 × size below its start, and the particles switch on at the end.
    /// </summary>
    private Sequence UpdateResultsAnim(int wins, int defeats, int pouchIndex, bool lastMatchWon)
    {
        ShouldAnimateResults = false;
        Sequence anim = DOTween.Sequence();
        if (lastMatchWon)
        {
            anim = UpdateWinsAnim(wins);
            UpdateDefeats(defeats);
        }
        else
        {
            anim = UpdateDefeatsAnim(defeats);
            UpdateWins(wins);
        }
        anim.AppendInterval(0.25f);
        // display the pouch/table
        if (wins > 0)
        {
            Vector3 scale = Pouch.transform.localScale;
            // Stretches Y by 1.5, for example 0.85 becomes 1.275. The DOScaleY below then squashes
            // the pouch back to its tier size as it lands.
            Pouch.transform.localScale = new Vector3(scale.x, (scale.y * 3f) / 2f, scale.z);
            PouchShadow.SetActive(true);
            PouchShadow.transform.localScale = new Vector3(0, 0, 1);
            anim.Append(PouchShadow.transform.DOScale(1, 0.5f));
            RectTransform pouchTransform = Pouch.GetComponent<RectTransform>();
            anim.Join(pouchTransform.DOAnchorPos(new Vector2(pouchTransform.anchoredPosition.x, pouchYLocations[pouchIndex]), 0.5f));
            anim.Join(Pouch.transform.DOScaleY(pouchSizes[pouchIndex], 0.75f));
            RectTransform tableTransform = RewardTable.GetComponent<RectTransform>();
            // The table drop starts 0.35 s before the current end of the sequence, so it overlaps
            // the pouch landing. Both table targets are computed from the position at build time,
            // so the second tween moves the table back up to −80 × size.
            anim.Insert(anim.Duration(true) - 0.35f, tableTransform.DOAnchorPos(new Vector2(tableTransform.anchoredPosition.x, tableTransform.anchoredPosition.y - (120f * pouchSizes[pouchIndex])), 0.25f));
            anim.Append(tableTransform.DOAnchorPos(new Vector2(tableTransform.anchoredPosition.x, tableTransform.anchoredPosition.y - (80f * pouchSizes[pouchIndex])), 0.25f));
            anim.AppendCallback(() => { PouchParticles.gameObject.SetActive(true); });
        }
        return anim;
    }

    /// <summary>
    /// The zero-wins light fade and the arrow rotation start as independent tweens. The returned
    /// sequence holds only the counter ticking from 0 up to wins at 0.175 s per step. For example,
    /// 3 wins rotates the arrow over 0.8 s and ticks the counter four times over 0.7 s.
    /// </summary>
    private Sequence UpdateWinsAnim(int wins)
    {
        Sequence anim = DOTween.Sequence();
        ZeroWinsLight.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(() => { ZeroWinsLight.SetActive(false); });
        WinsArrow.transform.DORotate(new Vector3(WinsArrow.transform.localRotation.x, WinsArrow.transform.localRotation.y, arrowZRotations[wins]), (wins + 1) * 0.2f);
        for (int i = 0; i <= wins; i++)
        {
            anim.Append(Wins.DOText(string.Format("<size=40>{0}</size>/12", i), 0.175f));
        }
        return anim;
    }

    private Sequence UpdateDefeatsAnim(int defeats, int currentDefeats = 0)
    {
        Sequence anim = DOTween.Sequence();
        // Flashes every defeat light from the first, not only the new one; clamped to 3, the
        // number of defeat lights.
        defeats = defeats > 3 ? 3 : defeats;
        // Each light blinks through five fades lasting 0.65 s in total, one light after another,
        // so 2 defeats take 1.3 s.
        for (int i = 0; i < defeats; i++)
        {
            Image image = Defeats[i].transform.Find("defLight_on").GetComponent<Image>();
            anim.Append(image.DOFade(1, 0.15f));
            anim.Append(image.DOFade(0, 0.1f));
            anim.Append(image.DOFade(1, 0.15f));
            anim.Append(image.DOFade(0, 0.1f));
            anim.Append(image.DOFade(1, 0.15f));
        }   
        return anim;
    }

    /// <summary>
    /// Instant counterpart of UpdateResultsAnim. The pouch is placed at its tier height and the
    /// table at −675 − 80 × size, for example −755 for the Epic tier. The shadow and particles
    /// appear only when there is a pouch.
    /// </summary>
    private void UpdateResults(int wins, int defeats, int pouchIndex)
    {
        UpdateWins(wins);
        UpdateDefeats(defeats);
        if (wins > 0)
        {
            RectTransform pouchTransform = Pouch.GetComponent<RectTransform>();
            pouchTransform.anchoredPosition = new Vector3(pouchTransform.anchoredPosition.x, pouchYLocations[pouchIndex], 1);
            RectTransform tableTransform = RewardTable.GetComponent<RectTransform>();
            tableTransform.anchoredPosition = new Vector3(tableTransform.anchoredPosition.x, -675f - (80f * pouchSizes[pouchIndex]), 1);

            PouchShadow.SetActive(true);
            PouchParticles.gameObject.SetActive(true);
        }
    }

    private void UpdateWins(int wins)
    {
        Wins.text = string.Format("<size=40>{0}</size>/12", wins);
        // At zero wins the arrow and the zero-wins light are left as they are.
        if (wins > 0)
        {
            WinsArrow.transform.localRotation = Quaternion.Euler(WinsArrow.transform.localRotation.x, WinsArrow.transform.localRotation.y, arrowZRotations[wins]);
            ZeroWinsLight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns on the lights from index currentDefeats up to the clamped defeat count. It keeps each
    /// light's RGB and only raises its alpha.
    /// </summary>
    private void UpdateDefeats(int defeats, int currentDefeats = 0)
    {
        defeats = defeats > 3 ? 3 : defeats;
        for (int i = currentDefeats; i < defeats; i++)
        {
            Image image = Defeats[i].transform.Find("defLight_on").GetComponent<Image>();
            image.color = new Color(image.color.r, image.color.g, image.color.b, 255);
        }
    }

    /// <summary>
    /// Exactly one of the two forfeit objects is active at any time.
    /// </summary>
    private void EnableForfeit(bool on)
    {
        ForfeitOn.SetActive(on);
        ForfeitOff.gameObject.SetActive(!on);
    }
}
