/*
 * Drives one player's side of the versus overlay: the win count, one lamp per counted round, a
 * background and ring coloured by the latest result, the portrait and a sliding round banner. Init
 * rebuilds the state from the result history with no animation, while AnimateResult and
 * AnimateResultMessage animate a newly finished round. The win count is stored only in the
 * WinCounter text, so that text must stay a plain integer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class BattleHatWinCounter : MonoBehaviour
{
    public Image Background;
    public Text WinCounter;
    public Image Ring;
    public Image[] Lamps;
    public Image Portrait;
    public Image RoundResult;

    public Color DrawColor;
    public Color WinColor;
    public Color LoseColor;

    public Sprite WinRing;
    public Sprite DrawRing;
    public Sprite LoseRing;
    public Sprite NeutralRing;
    public Sprite WinLamp;
    public Sprite LoseLamp;

    public int Wins
    {
        // Parsed back from the label on each read; incrementing is a read, an add and a write of
        // the text.
        get { return int.Parse(WinCounter.text); }
        private set { WinCounter.text = value.ToString(); }
    }

    /// <summary>
    /// Replays the history. Draws are skipped and do not use a lamp, so each lamp index is i −
    /// draws; for example, [Victory, Draw, Defeat] fills lamps 0 and 1. The last result seen,
    /// inverted for the opponent unless it is a draw, sets the colours.
    /// </summary>
    public void Init(GameResult[] results, int gameLength, Character portrait, bool opp = false)
    {
        GameResult result = GameResult.Draw;

        int draws = 0;
        for (int i = 0; i < results.Length; i++)
        {
            result = results[i];

            if (result == GameResult.Draw)
            {
                draws++;
            }
            else
            {
                if (opp)
                {
                    result = result == GameResult.Victory ? GameResult.Defeat : GameResult.Victory;
                }
                UpdateCounters(result, i - draws);
            }
        }

        if (results.Length > 0)
        {
            UpdateColorCodedObjects(result);
        }

        // turn off lamps we dont need
        for (int i = 4; i >= gameLength; i--)
        {
            Lamps[i].transform.parent.gameObject.SetActive(false);
        }

        // Loads the sprite at "Portraits/" followed by the Character enum name.
        Sprite portraitSprite = Resources.Load<Sprite>("Portraits/" + portrait);
        Portrait.sprite = portraitSprite;
    }

    /// <summary>
    /// The win increment fires when the lamp sprite swaps. A hidden lamp, as in tutorial or PG,
    /// increments after 0.65 s instead, which matches the time it takes a visible lamp to reach the
    /// swap (0.4 s + 0.25 s).
    /// </summary>
    public IEnumerator AnimateResult(GameResult result, int round)
    {
        TweenCallback counterCallback = () =>
        {
            if (result == GameResult.Victory)
                Wins++;
        };

        Image image = Lamps[round];
        if (image.IsActive())
        {
            yield return AnimateLamp(image, result, counterCallback).WaitForCompletion();
        }
        else
        {
            yield return this.Invoke(counterCallback, 0.65f).WaitForCompletion();
        }
    }

    public IEnumerator AnimateResultMessage(GameResult result)
    {
        // The banner starts one width to the left, slides to the centre over 0.5 s, holds for 0.5
        // s and then exits one width to the right before it is deactivated.
        float width = RoundResult.rectTransform.GetWidth();
        RoundResult.transform.localPosition = new Vector2(-width, RoundResult.transform.localPosition.y);
        RoundResult.gameObject.SetActive(true);

        Text resultMessage = RoundResult.GetComponentInChildren<Text>();

        switch (result)
        {
            case GameResult.Victory: 
                RoundResult.color = new Color(0.05f, 0.52f, 0.06f);
                resultMessage.text = "ROUND WON";
                break;
            case GameResult.Defeat:
                RoundResult.color = new Color(0.8f, 0.1f, 0.06f);
                resultMessage.text = "ROUND LOST";
                break;
            case GameResult.Draw: 
                RoundResult.color = new Color(0.75f, 0.68f, 0.11f);
                resultMessage.text = "ROUND DRAW";
                break;
        }

        Sequence anim = DOTween.Sequence();
        anim.Append(RoundResult.transform.DOLocalMoveX(0, 0.5f));
        anim.AppendInterval(0.5f);
        anim.Append(RoundResult.transform.DOLocalMoveX(width, 0.5f));
        anim.OnComplete(() =>
        {
            RoundResult.gameObject.SetActive(false);
        });

        yield return anim.WaitForCompletion();
    }

    /// <summary>
    /// Grows the lamp to 1.5 over 0.4 s, waits 0.25 s, then swaps the sprite and runs the callback.
    /// It waits another 0.25 s and shrinks back over 0.4 s, 1.3 s in all. Any result other than
    /// Victory shows LoseLamp.
    /// </summary>
    private Sequence AnimateLamp(Image image, GameResult result, TweenCallback callback)
    {
        Sequence anim = DOTween.Sequence();
        anim.Append(image.transform.DOScale(1.5f, 0.4f));
        anim.AppendInterval(0.25f);
        anim.AppendCallback(() =>
        {
            image.sprite = result == GameResult.Victory ? WinLamp : LoseLamp;
            callback();
        });
        anim.AppendInterval(0.25f);
        anim.Append(image.transform.DOScale(1f, 0.4f));
        return anim;
    }

    public void UpdateColorCodedObjects(GameResult result)
    {
        switch (result)
        {
            case GameResult.Victory:
                Background.color = WinColor;
                Ring.sprite = WinRing;
                break;
            case GameResult.Defeat:
                Background.color = LoseColor;
                Ring.sprite = LoseRing;
                break;
            case GameResult.Draw:
                Background.color = DrawColor;
                Ring.sprite = DrawRing;
                break;
        }
    }

    /// <summary>
    /// Draws change nothing. A victory adds to Wins even when its lamp is hidden, so the count
    /// stays right in modes that have no lamps.
    /// </summary>
    private void UpdateCounters(GameResult result, int round)
    {
        switch (result)
        {
            case GameResult.Victory:
                Wins++;
                if (Lamps[round].IsActive())
                {
                    Lamps[round].sprite = WinLamp;
                }
                break;
            case GameResult.Defeat:
                if (Lamps[round].IsActive())
                {
                    Lamps[round].sprite = LoseLamp;
                }
                break;
        }
    }
}
