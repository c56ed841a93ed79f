/*
 * Shows the rewards the server sends, one at a time. Each reward command queues its value in that
 * kind's own queue and its kind in rewardQueue. ShowRewards subscribes to the server and shows the
 * first reward at once; if none has arrived yet, it waits for the first one through RewardInit.
 * Each tap hides the current reward and shows the next. An empty queue or a reward.no_reward
 * command resets the widget, waits for the animator's Default state and raises RewardsFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using SystemScripts.Items;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ItemRewardWidget : RewardWidget {

	public GameObject EliteIcon;

	/// <summary>
	/// Write-only; shows or hides the elite marker.
	/// </summary>
	public bool isElite
	{
		set
		{
			EliteIcon.SetActive(value);
		}
	}
}

public class RewardsWidget : MonoBehaviour, ICommandReceiver
{
	private enum RewardType {Scrap, Portrait, Item, Bag};

	public event Action RewardsFinished;
	/// <summary>
	/// Lets callers that start waiting after the finish see that RewardsFinished already fired.
	/// </summary>
	public bool RewardsFinishedCalled {get; private set;}

	public RewardWidget ScrapRewardWidget;
	public RewardWidget PortraitRewardWidget;
	public ItemRewardWidget ItemRewardWidget;
	public RewardWidget BagRewardWidget;

	public GameObject Background;

	private Queue<RewardType> rewardQueue;
	private Button btn;
	private RewardWidget currReward;
	private Animator animator;

	void Start()
	{
		animator = GetComponent<Animator>();
		rewardQueue = new Queue<RewardType>();
		items = new Queue<ItemData>();
		sounds = FindObjectOfType<RewardsSounds>();
	}

	/// <summary>
	/// Each kind keeps its own queue of values, dequeued in step with its entries of the reward queue.
	/// </summary>
	private Queue<int> scraps = new Queue<int>();
	private Queue<string> portraits = new Queue<string>();
	Queue<ItemData> items;
	private Queue<int> bagSizes = new Queue<int>();

	private RewardsSounds sounds;

	void OnDestroy()
	{
		Singleton<Server>.Instance.Unsubscribe (this);
	}
		
	/// <summary>
	/// Animator trigger for each reward kind, used by ShowWidget.
	/// </summary>
	private Dictionary<RewardType, string> rewardToTrigger = new Dictionary<RewardType, string>()
	{
		{ RewardType.Bag, "ShowBagReward" },
		{ RewardType.Item, "ShowItemReward" },
		{ RewardType.Portrait, "ShowPortraitReward" },
		{ RewardType.Scrap, "ShowScrapReward" }
	};

	public bool Receive(Command command)
	{
		var c = command as ExtensionCommand;
		if (c != null)
		{
			if(c.Cmd == "reward.bag")
			{
				bagSizes.Enqueue((int)c.Params["bagSize"]);
				rewardQueue.Enqueue(RewardType.Bag);
				RaiseRewardInitOnce ();
				return true;
			}

			if(c.Cmd == "reward.scrap")
			{
				var scrap = (int)c.Params["scrap"];
				scraps.Enqueue(scrap);
				rewardQueue.Enqueue(RewardType.Scrap);
				RaiseRewardInitOnce ();
				Singleton<AnalyticsService>.Instance.PlayerEarnedFromThePit(scrap);
				return true;
			}

			if (c.Cmd == "reward.portrait") {
				portraits.Enqueue((string)c.Params ["portrait"]);
				rewardQueue.Enqueue (RewardType.Portrait);
				RaiseRewardInitOnce ();
				return true;
			}

			if (c.Cmd == "reward.item") 
			{
				var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
				if(sceneName == "ArenaScene")
				{
					return true; // Silently ignore this command as we don't display loot on the arena end screen.
				}

				var itemObj = (ISFSObject)c.Params ["item"];
				items.Enqueue(Singleton<ItemsService>.Instance.AddItemToInventoryAndRaiseEvent(itemObj));
				rewardQueue.Enqueue (RewardType.Item);
				RaiseRewardInitOnce();
				return true;
			}

			if (c.Cmd == "reward.no_reward")
			{
				// Ends the sequence directly, without going through RewardInit.
				StartCoroutine(RaiseRewardsFinished());
				return true;
			}
		}

		return false;
	}

	public void ShowRewards() 
	{
		Singleton<Server>.Instance.Subscribe (this);
		Background.SetActive (true);
		if (rewardQueue != null && rewardQueue.Count > 0) {
			ShowNextReward ();
		} else {
			// The first reward command to arrive calls ShowNextReward through RaiseRewardInitOnce.
			RewardInit += ShowNextReward;
		}
	}

	private event Action RewardInit;

	public void RewardTapped()
	{
		animator.SetTrigger("HideReward");
		// Shows the next reward, or starts the finish when the queue is empty.
		ShowNextReward();
	}

	void Reset()
	{
		rewardQueue.Clear();
		currReward = null;
		Background.SetActive (false);
		Singleton<Server>.Instance.Unsubscribe (this);
	}

	private void RaiseRewardInitOnce()
	{
		if (RewardInit != null) {
			RewardInit ();
			// Cleared after one call so only the first reward shows by itself; later ones wait for
			// taps.
			RewardInit = null;
		}
	}

	IEnumerator RaiseRewardsFinished()
	{
		// Waits one frame, so the reset and the finish event run on the next frame rather than
		// inside the Receive or tap call that started this.
		yield return null;

		Reset();
		// RewardsFinished is raised only once the animator has reached its Default state.
		yield return StartCoroutine(MonoBehaviorExt.WaitForState(this.animator, "Default"));

		RewardsFinishedCalled = true;
		if(this.RewardsFinished != null)
			RewardsFinished();
	}

	private void ShowNextReward()
	{
		if (rewardQueue.Count > 0)
		{
			animator.SetBool("Active", true);
			currReward = ShowNextRewardHelper();
		}
		else
		{
			animator.SetBool("Active", false);
			StartCoroutine(RaiseRewardsFinished());
		}
	}
		
	private RewardWidget ShowNextRewardHelper()
	{
		// Receive enqueues kind and value together, so dequeuing the kind and then that kind's
		// queue pairs each reward with its own value. Example: scrap 50, a portrait, then scrap 20
		// show 50, the portrait, then 20.
		switch (rewardQueue.Dequeue())
		{
			case RewardType.Scrap:
				return ShowScrap(scraps.Dequeue());
			case RewardType.Portrait:
				return  ShowPortrait(portraits.Dequeue());
			case RewardType.Item:
				return  ShowItem(items.Dequeue());
			case RewardType.Bag:
				return ShowBag(bagSizes.Dequeue());
		}
		return null;
	}

	private RewardWidget ShowScrap(int scrap)
	{
		if(sounds != null)
			sounds.PlaySound(sounds.ScrapAwarded);
		ShowWidget(RewardType.Scrap);
		// Concatenating with an empty string turns the number into its text.
		ScrapRewardWidget.SetDetails(string.Empty + scrap);
		return ScrapRewardWidget;
	}

	private RewardWidget ShowPortrait(string portrait)
	{
		if(sounds != null)
			sounds.PlaySound(sounds.PortraitRewarded);
		ShowWidget(RewardType.Portrait);
		PortraitRewardWidget.SetDetails(Localization.Translate(portrait));
		PortraitRewardWidget.SetIcon(Singleton<PortraitsService>.Instance.LoadPortrait(portrait));
		return PortraitRewardWidget;
	}

	private RewardWidget ShowItem(ItemData item)
	{
		if(sounds != null)
			sounds.PlaySound(sounds.ItemAwarded);
		ShowWidget(RewardType.Item);
		ItemRewardWidget.SetDetails(Localization.Translate (item.NameType));
		ItemRewardWidget.SetIcon(Singleton<ItemsService> .Instance.LoadItemPictureSprite(item));
		ItemRewardWidget.isElite = item.IsElite;
		return ItemRewardWidget;
	}

	private RewardWidget ShowBag(int bagSize)
	{
		if (sounds != null)
			sounds.PlaySound (sounds.BagAwarded);
		// bagSize indexes BagsInfo.Bags directly.
		var bag = BagsInfo.Bags [bagSize];

		ShowWidget(RewardType.Bag);
		BagRewardWidget.SetDetails(bag.Name);

		// Hides every child of BagSprites, then shows only the one at index bag.Slots minus
		// UpgradeBagDialog.DEFAULT_ITEM_SLOTS. A bag with two slots above that count shows the
		// third child.
		var bags = BagRewardWidget.transform.Find ("BagSprites");
		foreach (Transform bagSprite in bags) {
			bagSprite.gameObject.SetActive(false);
		}

		bags.transform.GetChild (bag.Slots - UpgradeBagDialog.DEFAULT_ITEM_SLOTS).gameObject.SetActive (true);
		return BagRewardWidget;
	}

	private void ShowWidget(RewardType rewardType)
	{
		animator.SetTrigger(rewardToTrigger [rewardType]);
	}
}
