/*
 * Runs the versus overlay shown before and between battle rounds. The static Settings carry the
 * current match across scene loads. LoadBattleScene stores the settings through Init, waits for
 * the "Shown" state and loads BattleScene. StartBattle re-initialises the overlay from the stored
 * Settings and hides it. LoadNextGame colours and animates both win counters for the round just
 * played, appends the result to Settings.GameResults and reloads BattleScene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleHat : MonoBehaviour
{
    /// <summary>
    /// Static so it survives Application.LoadLevel; ClearSettings resets it to null.
    /// </summary>
    public static BattleHatSettings Settings { get; private set; }

    public static void ClearSettings()
    {
        Settings = null;
    }

    public Animator BaseAnimator;

    public BattleHatWinCounter OwnWinCounter;
    public BattleHatWinCounter OppWinCounter;

    public Text OwnAlias;
    public Text OppAlias;

    public Text OwnRank;
    public Text OppRank;

    public Text Title;

    void Awake()
    {
        // When a newly loaded overlay already has Settings, it starts in the shown state, so
        // StartBattle can open from it by hiding.
        BaseAnimator.SetBool("Shown", Settings != null);
        BaseAnimator.SetTrigger("Start");
    }

    public IEnumerator StartBattle()
    {
        gameObject.SetActive(true);
        Init(Settings);

        BaseAnimator.SetBool("Shown", true);
        yield return null; // 1 frame delay
        yield return StartCoroutine(Hide());
    }

    public IEnumerator LoadBattleScene(BattleHatSettings settings)
    {
        gameObject.SetActive(true);
        BaseAnimator.SetBool("Shown", false);
        yield return null; // 1 frame delay

        Init(settings);
        yield return null; // wait for init settings
        yield return StartCoroutine(Show());

        Application.LoadLevel("BattleScene");
    }

    /// <summary>
    /// The round passed to the counters is the number of non-draw results so far, which is also the
    /// lamp index. For example, [Victory, Draw] gives round 1. A draw neither animates a lamp nor
    /// is counted.
    /// </summary>
    public IEnumerator LoadNextGame(GameResult gameResult)
    {
        GameResult oppResult = OppResult(gameResult);
        OwnWinCounter.UpdateColorCodedObjects(gameResult);
        OppWinCounter.UpdateColorCodedObjects(oppResult);

        yield return StartCoroutine(Show());

        if (gameResult != GameResult.Draw)
        {
            int draws = 0;
            foreach (GameResult result in Settings.GameResults)
            {
                if (result == GameResult.Draw)
                    draws++;
            }

            int round = Settings.GameResults.Length - draws;

            StartCoroutine(OwnWinCounter.AnimateResult(gameResult, round));
            StartCoroutine(OppWinCounter.AnimateResult(oppResult, round));
        }
        // Both messages start together; only the second is awaited.
        StartCoroutine(OwnWinCounter.AnimateResultMessage(gameResult));

        yield return StartCoroutine(OppWinCounter.AnimateResultMessage(oppResult));

        // add the result to the results array
        GameResult[] newGameResults = new GameResult[Settings.GameResults.Length + 1];
        // Arrays are fixed length, so the history is copied into an array one slot longer with the
        // new result at the end.
        Array.Copy(Settings.GameResults, newGameResults, Settings.GameResults.Length);
        newGameResults[newGameResults.Length - 1] = gameResult;

        Settings.GameResults = newGameResults;
        Application.LoadLevel("BattleScene");
    }

    /// <summary>
    /// Sets the title and the number of lamps. PvP and Arena show 3 lamps. Tutorial and PG show
    /// none and hide both win counters, and any other game type also gets 0 lamps. Ranks are shown
    /// only for PvP.
    /// </summary>
    private void Init(BattleHatSettings settings)
    {
        Settings = settings;

        int gameLength = 0;
        switch (settings.GameType)
        {
            case GameType.Tutorial:
                Title.text = Localization.Translate("tutorial");
                OwnWinCounter.WinCounter.gameObject.SetActive(false);
                OppWinCounter.WinCounter.gameObject.SetActive(false);
                break;
            case GameType.PvP:
                Title.text = Localization.Translate("multiplayer");
                gameLength = 3;
                break;
            case GameType.PG:
                Title.text = Localization.Translate("the pit");
                OwnWinCounter.WinCounter.gameObject.SetActive(false);
                OppWinCounter.WinCounter.gameObject.SetActive(false);
                break;
            case GameType.Arena:
                Title.text = Localization.Translate("arena");
                gameLength = 3;
                break;
        }

        if (settings.GameType == GameType.PvP)
        {
            OwnRank.text = settings.OwnRank.ToString();
            OppRank.text = settings.OppRank.ToString();
        }
        else
        {
            OwnRank.transform.parent.gameObject.SetActive(false);
            OppRank.transform.parent.gameObject.SetActive(false);
        }

        OwnWinCounter.Init(settings.GameResults, gameLength, settings.OwnInfo.Portrait);
        // The opponent counter gets opp = true, so it reads every non-draw result from the other
        // side.
        OppWinCounter.Init(settings.GameResults, gameLength, settings.OppInfo.Portrait, true);

        OwnAlias.text = settings.OwnInfo.Alias;
        OppAlias.text = Localization.Translate(settings.OppInfo.Alias);
    }

    private IEnumerator Show()
    {
        BaseAnimator.SetBool("Shown", true);
        yield return StartCoroutine(BaseAnimator.WaitForState("Shown"));
    }

    private IEnumerator Hide()
    {
        BaseAnimator.SetBool("Shown", false);
        yield return StartCoroutine(BaseAnimator.WaitForState("Hidden"));
    }

    /// <summary>
    /// Swaps Victory and Defeat; Draw, and any other value, maps to Draw.
    /// </summary>
    private static GameResult OppResult(GameResult gameResult)
    {
        GameResult oppResult = GameResult.Draw;
        switch (gameResult)
        {
            case GameResult.Victory:
                oppResult = GameResult.Defeat;
                break;
            case GameResult.Defeat:
                oppResult = GameResult.Victory;
                break;
        }
        return oppResult;
    }
}
