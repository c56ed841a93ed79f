/*
 * Forwards game events to the TalkingData analytics SDK. It starts the SDK when the singleton is
 * built, registers the player account on login, and reports scrap earned, scrap spent and
 * real-money currency purchases. Scene tracking keeps the last main scene state, so each call can
 * fire an enter hook for the new state and an exit hook for the old one. A connection drop during
 * a battle is reported as a duel end through the connection handler's online-status event.
 */
using UnityEngine;
using ConnectionHandling;
using SystemScripts.Items;
using System.Collections.Generic;
using System.Security.Cryptography;

public class AnalyticsService : Singleton<AnalyticsService>
{
	public const string END_GAME_TYPE_QUIT = "quit";
	public const string END_GAME_TYPE_FINISH = "finish";
	public const string END_GAME_TYPE_DISCONNECT = "disconnect";
	public const string END_GAME_TYPE_OPP_LEFT = "oppLeft";

	const string eIntroScreen = "INTRO_SCREEN";
	const string eCharacterScreen = "CHARACTER_SCREEN";
	const string eInventoryScreen = "INVENTORY_SCREEN";
	const string ePlayScreen = "PLAY_SCREEN";
	const string eShopScreen = "SHOP_SCREEN";
	const string eSettingsScreen = "SETTINGS_SCREEN";

	const string eLookingForDuel = "LOOKINGFOR_DUEL";

	const string ePlayedDuel = "PLAYED_DUEL";
	const string ePlayedDuelMatch = "PLAYED_DUEL_MATCH";
	const string ePlayedDuelMatchBot = "PLAYED_DUEL_MATCH_BOT";
	const string ePlayedDuelMatchHuman = "PLAYED_DUEL_MATCH_HUMAN";
	const string ePlayedDuelPit = "PLAYED_DUEL_PIT";

	const string eEmotePlayed = "EMOTE_PLAYED";
	const string eItemPlayed = "ITEM_PLAYED";
	const string eBagBought = "BAG_BOUGHT";
	const string eItemBoxBought = "ITEMBOX_BOUGHT";
	const string eItemBoxOpened = "ITEMBOX_OPENNED";

	const string eBuildChanged = "BUILD_CHANGED";

	const string eItemScrapped = "ITEM_SCRAPPED";

	const string eBattleEarn = "BATTLE_EARN";
	const string eThePitEarn = "PIT_EARN";

	const string eCharacterChanged = "CharacterSelect";


	MainSceneState mainState;
	DuelType lastDuelType;
	int encounterIndex;

	/// <summary>
	/// The connection handler singleton must exist before this constructor runs. The platform name
	/// is passed as the second start argument.
	/// </summary>
	public AnalyticsService()
	{
		ConnectionHandler.Instance.OnlineStatusChanged += OnOnlineStatusChanged;

		TalkingDataGA.OnStart ("YOUR_TALKINGDATA_APP_ID", Application.platform.ToString ());
	}

	/// <summary>
	/// Only the exact, case-sensitive string "GameCenter" gives a registered account, and callers
	/// that omit the argument get that default. Anything else is recorded as anonymous.
	/// </summary>
	public void UserLogIn (string id, string name, string loginType = "GameCenter")
	{
		Debug.Log ("用户id:" + id +",用户name:"+ name);

		TDGAAccount currentAccount = TDGAAccount.SetAccount (id);
		currentAccount.SetAccountName (name);
		if (loginType == "GameCenter")
			currentAccount.SetAccountType (AccountType.REGISTERED);
		else
			currentAccount.SetAccountType (AccountType.ANONYMOUS);
	}



	/// <summary>
	/// Starts from an empty character and rank "25", and keeps those defaults while there is no
	/// SmartFox client or own user. Otherwise the own portrait fills in the character. The rank
	/// number replaces "25" only when both CurrentRank and its Value are set.
	/// </summary>
	private Dictionary<string, string> GetRankParams ()
	{
		Dictionary<string, string> properties = new Dictionary<string, string> ();
		properties.Add ("character", string.Empty);
		properties.Add ("rank", "25");

		if (Server.Instance.SmartFox == null || Server.Instance.SmartFox.MySelf == null) {
			return properties;
		}

		properties ["character"] = PortraitsService.Instance.GetOwnPortrait().ToString ();
		if (RankService.Instance.CurrentRank != null && RankService.Instance.CurrentRank.Value != null) {
			properties ["rank"] = RankService.Instance.CurrentRank.Value.Num.ToString ();
		}

		return properties;
	}

	public void OnApplicationQuit ()
	{

	}

	public void ItemPlayed (IItemData itemData)
	{

	}

	/** 包含主状态分析事件 */
	public void MainSceneChanged (MainSceneState state)
	{
		// The enter hook for the new state fires first, even when the state has not changed.
		// States with no case here, such as Play2, fire nothing.
		switch (state) {
		case MainSceneState.Intro:
			EnterIntroScene ();
			break;
		case MainSceneState.Character:
			EnterCharacterScene ();
			break;
		case MainSceneState.Inventory:
			EnterInventoryScene ();
			break;
		case MainSceneState.Play1:
			EnterPlayScene ();
			break;
		case MainSceneState.Shop1:
			EnterShopScene ();
			break;
		}

		// An exit fires only when the state actually changes. Moving from Play1 to Play2 does not
		// count as leaving play.
		switch (mainState) {
		case MainSceneState.Intro:
			if (state != MainSceneState.Intro) {
				ExitIntroScene ();		
			}
			break;
		case MainSceneState.Character:
			if (state != MainSceneState.Character) {
				ExitCharacterScene ();
			}
			break;
		case MainSceneState.Inventory:
			if (state != MainSceneState.Inventory) {
				ExitInventoryScene ();
			}
			break;
		case MainSceneState.Play1:
			if (state != MainSceneState.Play1 && state != MainSceneState.Play2) {
				ExitPlayScene ();
			}
			break;
		case MainSceneState.Shop1:
			if (state != MainSceneState.Shop1) {
				ExitShopScene ();
			}
			break;
		}

		mainState = state;
	}

	void EnterIntroScene ()
	{
	}

	void ExitIntroScene ()
	{
		
	}

	void EnterPlayScene ()
	{
	}

	void ExitPlayScene ()
	{
		
	}

	void EnterCharacterScene ()
	{
	}

	void ExitCharacterScene ()
	{
	}

	void EnterInventoryScene ()
	{
	}

	void ExitInventoryScene ()
	{
	}

	void EnterShopScene ()
	{
	}

	void ExitShopScene ()
	{
	}

	public void StartedLookingForMatch ()
	{
	}

	public void CancelledMatchOpponent ()
	{
	}

	public void CancelledLookingForMatch ()
	{
		
	}

	public void EndLookingForMatch_Matched ()
	{
	}

	public void StartedDuel (DuelType type, int encounterIndex = -1)
	{

	}

	void OnOnlineStatusChanged (bool online)
	{
		// Only going offline while the loaded level is "BattleScene" is reported as a disconnect.
		// Coming back online, or dropping in any other scene, reports nothing.
		if (!online && Application.loadedLevelName == "BattleScene") {
			EndedDuel (DuelEndType.Disconnect);
		}
	}

	public void EndedDuel (DuelEndType endType)
	{
		

	}

	void FinishedEncounterDuel (int encounterPassed)
	{

	}

	public void BagBought (int slots)
	{
		// slots must be a valid index into BagsInfo.Bags. ItemsService passes the build length
		// after adding the slot, so a build of 5 reports the price of Bags[5].
		SpendScrap (BagsInfo.Bags [slots].Price, "购买背包" + slots);
	}

	public void ItemboxBought (int currentBoxCount, int boxPrice)
	{
		SpendScrap (boxPrice, "购买宝箱");
	}

	public void ItemBoxOpened()
	{
		
	}

	public void ItemRewarded()
	{
		ItemGained();
	}

	public void BuildChanged (int slots)
	{
		
	}

	public void EmotePlayed (string name)
	{

	}

	public void PlayerEarnedNormalScrapFromBattle (int scrap)
	{
		EarnScrap (scrap, "战斗奖励");
	}

	public void PlayerEarnedFromThePit (int scrap)
	{
		EarnScrap (scrap, "矿井奖励");
	}

	/// <summary>
	/// Every scrapped item reports a fixed reward of 250 scrap, plus one use of the item under its
	/// template name.
	/// </summary>
	public void ItemScrapped (IItemData data)
	{
		EarnScrap (250, "回收奖励");
        TDGAItem.OnUse(data.Name, 1); 

	}

	public void ItemEquipped (int itemId)
	{

	}

	public void EarnScrap (int scrap ,string reason = "奖励铁片")
	{
        TDGAVirtualCurrency.OnReward(scrap, reason);
    }

	/// <summary>
	/// Spending is logged as an item purchase, with scrap passed as the price and num as the count.
	/// </summary>
	public void SpendScrap (int scrap, string itemName ,int num=1)
	{
        TDGAItem.OnPurchase(itemName, num, scrap);
    }

	public void PlayerBoughtCurrencyPack (VirtualCurrencyPack pack ,string orderId)
	{
        //记录充值
        double price = Debug.isDebugBuild ? 0.01 : (double)pack.AndroiDefaultdPrice;
        // Debug builds report a price of 0.01. The request and its success go out back to back
        // under the same orderId, so the charge is recorded as completed immediately. The pack's
        // ScrapAmount is logged as the virtual currency granted.
        TDGAVirtualCurrency.OnChargeRequest(orderId, pack.Name, price, "CNY", (double)pack.ScrapAmount, "支付宝");
        TDGAVirtualCurrency.OnChargeSuccess(orderId);
      
      
    }

	public void PlayerReachedTutorialStep (int step)
	{
	}

	public void PlayerReachedTutorialFinish ()
	{
	}

	public void PlayerChangedToCharacter (string character)
	{
	
	}

	public void StartedPvPBattleWithBuild (IItemData[] build)
	{

	}

	void ItemGained()
	{
	}

	void ItemLost()
	{
	}
}
