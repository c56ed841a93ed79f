/*
 * Runs the shop screen: buying and opening item boxes and upgrading the bag, each as a request to
 * the server whose reply comes back through Receive. Start subscribes to the server and to economy
 * value streams that cache the box price, box count, next slot price and scrap. Purchase methods
 * check the cached scrap first and show a popup instead of sending when it is short. Opening a box
 * or the upgrade dialog hides the header and locks the shortcut menu. Interactivity comes back on
 * cancel, on a failed reply, or when the rewards widget finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopScreenUI : MonoBehaviour, ICommandReceiver
{

	public MainMenuHeader Header;
	public ShortcutMenu ShortcutMenu;

	public Animator Animator;

	public Text BoxPriceText;
	public Text BoxesCountText;

	/// <summary>
	/// Setter also refreshes the price label, so the label always shows the last value from the
	/// economy stream.
	/// </summary>
	public int BoxPrice {
		get { return boxPrice;}
		set {
			boxPrice = value;
			BoxPriceText.text = BoxPrice.ToString();
		}
	}

	/// <summary>
	/// Besides the label, pushes the count into the Animator's "Boxes" integer so the shop
	/// animation can react to how many boxes are held.
	/// </summary>
	public int BoxesCount {
		get { return boxesCount;}
		set {
			boxesCount = value;
			BoxesCountText.text = BoxesCount.ToString();

			Animator.SetInteger("Boxes", value);
		}
	}

	private Shop1Sounds sounds;

	private int boxPrice;
	private int boxesCount;

	public Button BuyBagButton;
	public List<RectTransform> BagSprites;

	public RewardsWidget RewardsWidget;
	public UpgradeBagDialog UpgradeBagDialog;

	/// <summary>
	/// Cached from EconomyService in OnNextSlotPriceReceived; BuySlot compares scrap against it
	/// before sending.
	/// </summary>
	private int nextSlotPrice;
	/// <summary>
	/// Latest scrap balance from the economy stream; only used for the local affordability checks
	/// in BuyBox and BuySlot.
	/// </summary>
	private int scrap;

	void Start ()
	{
		sounds = FindObjectOfType<Shop1Sounds>();

		// Registers this screen so server replies reach Receive; OnDestroy removes the
		// registration.
		Singleton<Server>.Instance.Subscribe(this);

		Singleton<EconomyService>.Instance.BoxPrice.Subscribe(OnBoxPriceReceived);
		Singleton<EconomyService>.Instance.Boxes.Subscribe(OnBoxesCountReceived);
		Singleton<EconomyService>.Instance.NextBuildSlotPrice.Subscribe(OnNextSlotPriceReceived);
		Singleton<EconomyService>.Instance.Scrap.Subscribe(OnScrapReceived);
		// On the first inventory init, InventoryReady shows the sprite for the current bag.
		Singleton<ItemsService>.Instance.InventoryInited.Once(InventoryReady);

		// Both dialog buttons end in BuySlot, with true for OK and false for cancel.
		UpgradeBagDialog.OnDialogExit += BuySlot;
		RewardsWidget.RewardsFinished += OnRewardsFinished;
	}

	void OnDestroy ()
	{
		Singleton<Server>.Instance.Unsubscribe(this);

		Singleton<EconomyService>.Instance.BoxPrice.Unsubscribe(OnBoxPriceReceived);
		Singleton<EconomyService>.Instance.Boxes.Unsubscribe(OnBoxesCountReceived);
		Singleton<EconomyService>.Instance.NextBuildSlotPrice.Unsubscribe(OnNextSlotPriceReceived);
		Singleton<EconomyService>.Instance.Scrap.Unsubscribe(OnScrapReceived);

		UpgradeBagDialog.OnDialogExit -= BuySlot;
		RewardsWidget.RewardsFinished -= OnRewardsFinished;
	}

	/// <summary>
	/// Does nothing server-side when scrap is short; otherwise sends the request and plays the
	/// "Buy" trigger without waiting for the reply.
	/// </summary>
	public void BuyBox() 
	{
		if (scrap < BoxPrice) {
			if (sounds != null) {
				sounds.PlaySound(sounds.BuyChestButNoBuy);
			}

			// Example: BoxPrice 100 and scrap 60 give "Not enough scrap! You need 40 more".
			string message = $"{Localization.Translate("Not enough scrap! You need ")}{BoxPrice - scrap}{Localization.Translate(" more")}";

			PopupShower.CreatePopup()
				.SetTitle(Localization.Translate("Uh-oh!"))
				.SetMessage(message)
				.SetMode(ButtonsMode.CloseButton).Show(_ => { });

			return;
		}


		 Singleton<TipsService>.Instance.BuyFirstItemBox_Shown();

		if (sounds != null) {
			sounds.PlaySound(sounds.BuyChest);
		}

		var cmd = new ExtensionCommand("shop.buy_box");

		Singleton<Server>.Instance.Send(cmd);

		Animator.SetTrigger("Buy");
	}

	private void InventoryReady(bool ready)
	{
		// An increment of 0 shows the bag matching the current equipped item count rather than the
		// next one.
		ShowNextBag(0);
	}

	public void OpenBox() 
	{
		// With no boxes held the call is ignored, so no request is sent and interactivity is left
		// unchanged.
		if (BoxesCount <= 0) {
			return;
		}

		if (sounds != null) {
			sounds.PlaySound(sounds.OpenChest);
		}

		var cmd = new ExtensionCommand("shop.open_box");

		Singleton<Server>.Instance.Send(cmd);

		Animator.SetTrigger("Open");

		// Stays locked until the rewards widget finishes, or until Receive handles a failed reply.
		DisableInteractivity();
	}

	public void OpenUpgradeDialog()
	{
		int equippedItems = Singleton<ItemsService>.Instance.EquippedItems.Length;

		// Eight equipped items is treated as the top bag, so no upgrade dialog opens.
		if (equippedItems >= 8) {
			PopupShower.CreatePopup()
				.SetMode(ButtonsMode.CloseButton)
				.SetTitle(Localization.Translate("upgrade"))
				.SetMessage(Localization.Translate("You have bought all available upgrades!")).Show(null);
			return;
		}

		DisableInteractivity();

		// Bags is indexed by equipped item count: with 5 equipped, Bags[5] is current and Bags[6]
		// next, so Bags needs an entry at equippedItems + 1.
		UpgradeBagDialog.CurrentBag = BagsInfo.Bags[equippedItems];
		UpgradeBagDialog.NextBag = BagsInfo.Bags[equippedItems + 1];
		UpgradeBagDialog.Show();
	}

	public void BuySlot(bool buy)
	{
		// Hides the dialog for both answers before deciding whether to send anything.
		UpgradeBagDialog.Hide();

		if (!buy) {
			EnableInteractivity();
			return;
		}

		// Cancel and insufficient scrap both restore interactivity here; on a send, the reply in
		// Receive restores or continues the flow.
		if (scrap < nextSlotPrice) {

			string message = $"{Localization.Translate("Not enough scrap! You need ")}{nextSlotPrice - scrap}{Localization.Translate(" more")}";

			PopupShower.CreatePopup()
				.SetTitle(Localization.Translate("upgrade"))
				.SetMessage(message)
				.SetMode(ButtonsMode.CloseButton).Show(null); 

			EnableInteractivity();

			return;
		}

		var cmd = new ExtensionCommand("shop.buy_build_slot");

		Singleton<Server>.Instance.Send(cmd);
	}

	public void ShowNextBag(int inc = 1)
	{
		// Sprite index is equipped count plus inc minus DEFAULT_ITEM_SLOTS: 4 equipped with inc 1
		// gives index 2; the sum must be at least 3 and within BagSprites.
		int currentBagIdx = Singleton<ItemsService>.Instance.EquippedItems.Length + inc;

		BagSprites.ForEach(b => b.gameObject.SetActive(false));

		var sprite = BagSprites[currentBagIdx - UpgradeBagDialog.DEFAULT_ITEM_SLOTS];
		sprite.gameObject.SetActive(true);

		// Points the buy button at the visible sprite so its transition effects act on that image.
		BuyBagButton.targetGraphic = sprite.GetComponent<Image>();
	}

	public void RollAll()
	{
		ExtensionCommand cmd = new ExtensionCommand("inventory.roll_all");
		Singleton<Server>.Instance.Send(cmd);
	}

	public void MagicScrap()
	{
		var cmd = new ExtensionCommand("shop.magic_scrap");

		Singleton<Server>.Instance.Send(cmd);
	}

	private void OnBoxPriceReceived(int price)
	{
		BoxPrice = price;
	}

	private void OnBoxesCountReceived(int count)
	{
		BoxesCount = count;
	}

	private void OnNextSlotPriceReceived(int price)
	{
		nextSlotPrice = price;
	}

	private void OnScrapReceived(int scrap)
	{
		this.scrap = scrap;
	}

	/// <summary>
	/// Waits until the Animator reaches the after-open state before showing rewards, so the reward
	/// widget appears after the opening animation.
	/// </summary>
	public IEnumerator ShowRewardsAfterOpeningBox()
	{
		yield return StartCoroutine(Animator.WaitForState("Shop_AfterBoxOpenned"));

		ShowRewardsWidget();
	}

	private void ShowRewardsWidget()
	{
		RewardsWidget.ShowRewards();
	}

	private void EnableInteractivity()
	{
		if (Header != null) {
			Header.Hidden = false;
		}

		if (ShortcutMenu != null) {
			ShortcutMenu.EnableStateChanges();
		}
	}

	private void DisableInteractivity()
	{
		if (Header != null) {
			Header.Hidden = true;
		}

		if (ShortcutMenu != null) {
			ShortcutMenu.DisableStateChanges();
		}
	}

	private void OnRewardsFinished()
	{
		EnableInteractivity();
	}

	/// <summary>
	/// Dispatches replies by command name; each handled name reads a bool from Params["result"],
	/// except the roll-all reply, which only shows a popup.
	/// </summary>
	public bool Receive(Command command)
	{
		var extensionCommand = command as ExtensionCommand;
		if (extensionCommand != null) {
			if (extensionCommand.Cmd == "shop.buy_box") {
				bool success = (bool)extensionCommand.Params["result"];


				if (success) {
					// Asks for fresh shop info after a successful buy, so the economy streams can
					// update price, count and scrap.
					var cmd = new ExtensionCommand("shop.info");

					Singleton<Server>.Instance.Send(cmd);

					Singleton<AnalyticsService>.Instance.ItemboxBought(BoxesCount, boxPrice);

				} else {
					Singleton<Logger>.Instance.Log(LogTag.ShopScreen, "Uh-oh! Couldn't buy a box");
				}

				return true;
			}

			if (extensionCommand.Cmd == "shop.open_box") {
				bool success = (bool)extensionCommand.Params["result"];


				if (success) {
					var cmd = new ExtensionCommand("shop.info");
					Singleton<Server>.Instance.Send(cmd);

					Singleton<AnalyticsService>.Instance.ItemBoxOpened();

					// Rewards show only after the opening animation; interactivity returns via
					// OnRewardsFinished.
					StartCoroutine(ShowRewardsAfterOpeningBox());
				} else {
					PopupShower.CreatePopup()
						.SetMode(ButtonsMode.CloseButton)
						.SetTitle(Localization.Translate("Error"))
						.SetMessage(Localization.Translate("Something went wrong with opening item box.")).Show(null);

					Singleton<Logger>.Instance.LogError(LogTag.ShopScreen, "Uh-oh! Couldn't open a box");

					EnableInteractivity();
				}

				return true;
			}

			if (extensionCommand.Cmd == "shop.buy_build_slot") {
				bool success = (bool)extensionCommand.Params["result"];

				if (success) {
					// The default increment of 1 shows the next bag's sprite after the upgrade.
					ShowNextBag();
					ShowRewardsWidget();
				} else {
					Singleton<Logger>.Instance.Log(LogTag.ShopScreen, "Uh-oh! Couldn't upgrade bag");
					EnableInteractivity();
				}

				return false;
			}

			if (extensionCommand.Cmd == "inventory.roll_all") {
				PopupShower.CreatePopup()
					.SetTitle("rejoice!")
					.SetMessage("rolled all items")
					.SetMode(ButtonsMode.CloseButton).Show(null);
				return true;
			}
		}
		return false;
	}
}
