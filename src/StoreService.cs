/*
 * Holds the main scene's state numbering and the string names of requests grouped by area.
 * MainSceneState counts screens up from zero and keeps negative values for the not-loaded and
 * in-transition cases. Requests holds constant keys that mostly take the form area.action, such as
 * match.join or shop.buy_box. A few keys have only one part. Code elsewhere refers to these names
 * instead of repeating the literal strings.
 */
using UnityEngine;

/// <summary>
/// Intro is fixed at zero and the screens count up to Shop2 at six. NotLoaded and TransitionMove
/// get explicit negative values so that they cannot collide with a screen index. Without those
/// values NotLoaded would follow Shop2 as seven.
/// </summary>
public enum MainSceneState {
    Intro = 0,
    Character,
    Inventory,
    Play1,
    Play2,
    Shop1,
    Shop2,
    NotLoaded = -1,
    TransitionMove = -2
}

/// <summary>
/// Every key is a const string, so its value is compiled into the code that uses it. A changed
/// value reaches other assemblies only after they are rebuilt.
/// </summary>
public static class Requests {
    // Just what we send
    public const string MatchJoin = "match.join";
    public const string MatchConfirm = "match.confirm";
    public const string MatchCancelSearching = "match.cancel_searching";
    public const string MatchPlayAgainstRobot = "match.play_against_robot";
    public const string MatchReplay = "match.replay";
    public const string MatchOppFound = "match.opponent_found";
    public const string MatchCancelOpp = "match.cancel_opponent";

    public const string Play = "game.play";
    public const string OppInfo = "game.opponent_info";
    public const string GameBattleEarn = "game.battle_earn";
    public const string GameOppPlay = "game.opp_play";
    /// <summary>
    /// This name matches the GameType enum. Inside this class it binds to this string, so the enum
    /// has to be written as global::GameType here.
    /// </summary>
    public const string GameType = "game.game_type";
    public const string GameQuit = "game.quit";

    /// <summary>
    /// Arena keys use two prefixes: arena_match for searching and arena for the arena actions.
    /// </summary>
    public const string ArenaMatchJoin = "arena_match.join_arena";
    public const string ArenaCancelSearching = "arena_match.cancel_searching_arena";

    public const string ArenaEnter = "arena.enter_arena";
    public const string ArenaGetInfo = "arena.get_arena_info";
    public const string ArenaForfeit = "arena.arena_forfeit";
    public const string ArenaClaimRewards = "arena.claim_rewards";
    public const string ArenaRewardsReceived = "arena.rewards_received";

    //emotes
    public const string EmoteSend = "emote.send";
    public const string EmoteShow = "emote.show";

    public const string EmoteSay = "emote.say";

    public const string ChangePortrait = "portraits.change_portrait";

    // Portraits
    public const string PortraitsGetUnlockedPortraits = "portraits.get_unlocked_portraits";
    public const string PortraitsUnlockPortrait = "portraits.unlock_portrait";
    public const string InventoryItemTemplates = "inventory.item_templates";
    public const string InventoryGet = "inventory.get";
    public const string InventorySetBuild = "inventory.set_build";
    public const string InventoryGetCurrentBattleBuild = "inventory.get_current_battle_build";

    //Shop
    public const string ShopInfo = "shop.info";
    public const string ShopGetScrap = "shop.get_scrap";
    public const string ShopBuyBox = "shop.buy_box";
    public const string ShopOpenBox = "shop.open_box";
    public const string ShopScrapItem = "shop.scrap_item";
    public const string ShopBuyBuildSlot = "shop.buy_build_slot";

    // Purchase of scrap
    public const string ShopPurchaseScrap = "shop.real_money_scrap_bought";

    // Proving grounds
    public const string ProvingGroundsFightEncounter = "proving_grounds.fight_encounter";
    public const string ProvingGroundsGetEncountersInfo = "proving_grounds.get_encounters_info";
    public const string ProvingGroundsGetEncountersPassed = "proving_grounds.get_encounters_passed";

    //Reward
    public const string RewardScrap = "reward.scrap";
    public const string RewardPortrait = "reward.portrait";
    public const string RewardItem = "reward.item";
    public const string RewardBag = "reward.bag";
    public const string RewardNoReward = "reward.no_reward";

    //Ranking
    public const string GetCurrentRank = "ranks.get_current_rank";
    public const string GetFullRankInfo = "ranks.get_full_rank_info";

    //Daily Quests
    public const string DailyQuestsGetAssignedQuestsInfo = "daily_quest.get_assigned_quests_info";
    public const string DailyQuestsExchangeQuest = "daily_quest.exchange_quest";
    public const string DailyQuestsCompleteQuest = "daily_quest.complete_quest";
    public const string DailyQuestsUpdateProgress = "daily_quest.update_progress";
    public const string DailyQuestsClaimReward = "daily_quest.claim_reward";

    //Announcements
    public const string AnnouncementsPushAnnouncement = "announcements.push_announcement";

    // Misc
    public const string VersionCheck = "version";

    /// <summary>
    /// Like VersionCheck above, this key has a single part with no area prefix.
    /// </summary>
    public const string GameCenterLoggedin = "gamecenter_loggedin";


    /// <summary>
    /// The Private_ prefix marks this key and the three after it. Their values reuse the inventory,
    /// shop and proving_grounds areas.
    /// </summary>
    public const string Private_InventoryRollAll = "inventory.roll_all";
    // Private
    public const string Private_MagicScrap = "shop.magic_scrap";
    public const string Private_PlayBehavior = "proving_grounds.play_behavior";
    public const string Private_Restart = "proving_grounds.restart";
}
