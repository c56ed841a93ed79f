/*
 * Shows a player's rank number and star progress on a bar, turning on the one star board that
 * matches the rank's star count, and animates the move from one rank to another. SetCurrentRank
 * must run first, because AnimateToNewRank compares against the rank it stores. Bar positions come
 * from a fixed table indexed by board and player star count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Awesometer : MonoBehaviour
{
    /// <summary>
    /// Row k serves ranks with k+3 stars and holds Stars+1 values, read by the player's stars minus
    /// one, so a 3-star rank covers player stars 1 to 4.
    /// </summary>
    private readonly int[][] barValues = new[] { new[] { 10, 42, 74, 100 }, new[] { 10, 34, 59, 83, 100 }, new[] { 10, 29, 48, 68, 88, 100 } };
    public Text RankText;
    public GameObject GainRank;
    public GameObject GainStar;
    public GameObject LoseStar;
    public GameObject LoseRank;

    public GameObject[] StarBoards;

    public VitalBar Bar;

    private Rank playerRank;

    public void SetCurrentRank(Rank rankData, Rank playerRank)
    {
        foreach (var stars in StarBoards)
        {
            stars.gameObject.SetActive(false);
        }
        // Stars - 3 picks the board, e.g. a 4-star rank shows StarBoards[1]; the loop above hid
        // all the others.
        StarBoards[(rankData.Stars - 3)].SetActive(true);
        Bar.Value = BarValueForRank(rankData, playerRank.Stars);
        RankText.text = playerRank.Num.ToString();
        this.playerRank = playerRank;
    }

    public void AnimateToNewRank(Rank newRankData, Rank newPlayerRank)
    {

        GainStar.SetActive(false);
        GainRank.SetActive(false);
        LoseRank.SetActive(false);
        LoseStar.SetActive(false);

        // A smaller Num counts as a rank gain: the bar runs to 100, then the number changes and
        // the bar restarts from 0 toward its place in the new rank.
        if (newPlayerRank.Num < playerRank.Num)
        {
            GainRank.SetActive(true);
            Bar.ChangeValueAnimated(100, delegate
            {
                RankText.text = newPlayerRank.Num.ToString();
                Bar.Value = 0;
                var newBarValue = BarValueForRank(newRankData, newPlayerRank.Stars);
                Bar.ChangeValueAnimated(newBarValue);
            });
        }
        else if (newPlayerRank.Num > playerRank.Num)
        {
            // A larger Num is a rank loss, the mirror case: the bar drains to 0, then refills from
            // 100 down to the new position.
            LoseRank.SetActive(true);
            Bar.ChangeValueAnimated(0, delegate
            {
                RankText.text = newPlayerRank.Num.ToString();
                Bar.Value = 100;
                var newBarValue = BarValueForRank(newRankData, newPlayerRank.Stars);
                Bar.ChangeValueAnimated(newBarValue);
            });
        }
        else if (newPlayerRank.Stars > playerRank.Stars)
        {
            // Within the same rank, only the bar moves; the rank text is set again once the bar
            // stops.
            GainStar.SetActive(true);
            Bar.ChangeValueAnimated(BarValueForRank(newRankData, newPlayerRank.Stars), delegate
            {
                RankText.text = newPlayerRank.Num.ToString();
            });
        }
        else if (newPlayerRank.Stars < playerRank.Stars)
        {
            LoseStar.SetActive(true);
            Bar.ChangeValueAnimated(BarValueForRank(newRankData, newPlayerRank.Stars), delegate
            {
                RankText.text = newPlayerRank.Num.ToString();
            });
        }
        else
        {
            // Same rank and same stars: no marker is shown and the Reward trigger is skipped.
            return;
        }

        GetComponent<Animator>().SetTrigger("Reward");
    }

    private int BarValueForRank(Rank rank, int playerStars)
    {
        // Example: a 4-star rank with the player on 2 stars reads barValues[1][1], which is 34.
        var playerStarsPos = playerStars - 1;
        var board = rank.Stars - 3;
        return barValues[board][playerStarsPos];
    }
}
