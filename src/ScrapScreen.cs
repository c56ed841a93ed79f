/*
 * Shows the battle's scrap reward beside the player's scrap counter. Setting ScrapBeforeReward
 * sets the counter, and setting ScrapReward updates the label and enables the tap target. A tap
 * claims the reward: the locker Claim animation plays and the counter rolls up by the reward. The
 * coroutine then waits for the locker's AfterClaimReward state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrapScreen : MonoBehaviour {
	public ScrapWidget ScrapWidget;
	public Text ScrapRewardText;
	public Button RewardTapper;
	public Animator LockerAnimator;
	public Button OkButton;
	public GameObject ScrapIcon;

	private int scrapBeforeReward;
	public int ScrapBeforeReward {
		get { return scrapBeforeReward; }
		set {
			scrapBeforeReward = value;
			ScrapWidget.Scrap = value;
		}
	}
	private int scrapReward;
	public int ScrapReward {
		get { return scrapReward; }
		set { 
			scrapReward = value;
			OnScrapRewardChanged ();
		}
	}

	void Start()
	{
	}

	public void OnScrapRewardChanged()
	{
		ScrapRewardText.text = ScrapReward.ToString();
		// The icon is hidden for a zero reward and shown for any other.
		ScrapIcon.SetActive(ScrapReward != 0);
		RewardTapper.interactable = true;
	}

	public void OnRewardTapped()
	{
		// Disabled first so further taps can't add the reward again.
		RewardTapper.interactable = false;
		StartCoroutine(ClaimRewardAnim());
	}

	private IEnumerator ClaimRewardAnim()
	{
		var sounds = FindObjectOfType<EndScreenSounds>();
		if (sounds != null) {
			sounds.PlaySound(sounds.ScrapLockerOpen);
		}
		LockerAnimator.SetTrigger("Claim");
		ScrapWidget.AnimateScrapChange(ScrapReward);
		yield return StartCoroutine(MonoBehaviorExt.WaitForState(LockerAnimator, "AfterClaimReward"));
	}
}
