/// <summary>
/// Tags for log output, one per game area such as Inventory, Server or Bullets.
/// </summary>
public enum LogTag {
    BattleAnimations,
    BattleTutorial,
    ConnectionHandler,
    CharacterSelect,
    DailyQuests,
    Inventory,
    InventoryScene,
    ProvingGrounds,
    PlayScene,
    EndScreen,
    SceneManager,
    ShopScreen,
    Server,
    PlayTimer,
    InAppPurchases,
    RewardedVideos,
    Bullets
}
