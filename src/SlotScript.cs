/*
 * Runs the purchase of extra equip slots. ShowAddSlotPopup refuses once eight items are equipped.
 * Otherwise it fills the upgrade dialog with the current and next bag, and opens it only when the
 * player's scrap covers NextBuildSlotPrice. The dialog's exit calls BuySlot, which sends
 * shop.buy_build_slot to the server. The reply comes back through Receive, and on success the
 * rewards are shown and the last equipped item is focused through an inventory.focusitem command.
 */
using System;
using System.Collections.Generic;
using SystemScripts.Items;
using UnityEngine;

public class SlotScript : MonoBehaviour, ICommandReceiver {
  public UpgradeBagDialog UpgradeBagDialog;
  public RewardsWidget RewardsWidget;

  void Start() {
    Singleton<Server>.Instance.Subscribe(this);
    UpgradeBagDialog.OnDialogExit += BuySlot;
  }

  void OnDestroy() {
    Singleton<Server>.Instance.Unsubscribe(this);
    UpgradeBagDialog.OnDialogExit -= BuySlot;
  }

  public void ShowAddSlotPopup() {
    int equipped = Singleton<ItemsService>.Instance.EquippedItems.Length;
    // Eight matches the eight slots that the inventory screen lays out.
    if (equipped >= 8) {
      PopupShower.CreatePopup().
        SetMode(ButtonsMode.CloseButton ).SetTitle(
          Localization.Translate("upgrade")).
        SetMessage(Localization.Translate("You have bought all available upgrades!")).Show();
      return;
    }

    // The equipped count indexes the bags: with 3 equipped, Bags[3] is current and Bags[4] is
    // next. At 7 equipped it reads index 8, so Bags needs at least nine entries.
    UpgradeBagDialog.CurrentBag = BagsInfo.Bags[equipped];
    UpgradeBagDialog.NextBag = BagsInfo.Bags[equipped+1];

    if (Singleton<EconomyService>.Instance.Scrap.Value >= Singleton<EconomyService>.Instance.NextBuildSlotPrice.Value) {
      UpgradeBagDialog.Show();
    }
    else {
      string notEnoughMoney = Localization.Translate("You Have ") +
                              "<color=#ffc547ff>" + Singleton<EconomyService>.Instance.Scrap.Value + Localization.Translate(" Scrap") + "</color>" +
                              Localization.Translate(". The price to add another slot is ") +
                              "<color=#ffc547ff>" + Singleton<EconomyService>.Instance.NextBuildSlotPrice.Value + Localization.Translate(" Scrap") + "</color>." +
                              Localization.Translate("Unfortunately you don't have enough to do this.");

      PopupShower.CreatePopup().
        SetTitle(Localization.Translate("Buy Slot")).
        SetMessage(notEnoughMoney).
        SetMode(ButtonsMode.CloseButton).
        Show();
    }
  }

  public void BuySlot(bool buy) {
    // The dialog is hidden on either answer, and only a yes sends the purchase.
    UpgradeBagDialog.Hide();

    if (!buy) {
      return;
    }

    var cmd = new ExtensionCommand("shop.buy_build_slot");

    Singleton<Server>.Instance.Send(cmd);
  }

  public bool Receive(Command command) {
    var cmd = command as ExtensionCommand;
    if (cmd != null && cmd.Cmd == "shop.buy_build_slot") {
      // The reply's "result" parameter must be a bool, or the cast throws.
      bool success = (bool) cmd.Params["result"];

      if (success) {
        ShowRewardsWidget();
      }
      else {
        Singleton<Logger>.Instance.Log(LogTag.InventoryScene, "Uh-oh! Couldn't upgrade bag");
      }

      return false;
    }
    return false;
  }

  private void ShowRewardsWidget() {
    // The handler removes itself, so it runs once for this purchase. It focuses the last
    // equipped item, assumed to be the one granted.
    Action onRewardsFinished = null;
    onRewardsFinished = () => {
      RewardsWidget.RewardsFinished -= onRewardsFinished;
      Dictionary<string, object> funcParams = new Dictionary<string, object>();
      funcParams.Add("itemData", Singleton<ItemsService>.Instance.EquippedItems[Singleton<ItemsService>.Instance.EquippedItems.Length - 1]);
      InternalCommand focusItem = new InternalCommand("inventory.focusitem", funcParams);
      Singleton<Server>.Instance.Send(focusItem);
    };
    RewardsWidget.RewardsFinished += onRewardsFinished;
    // The handler is attached before the rewards start, so it is in place when they finish.
    RewardsWidget.ShowRewards();
  }
}
