/// <summary>
/// String keys for in-app requests, each an area and an action joined by a dot.
/// </summary>
public static class InternalRequests {
	public const string InventoryFocusItem = "inventory.focusitem";
    public const string InventoryFromShop = "inventory.fromshop";
    public const string MainSceneFocusScreen = "mainscreen.focusscreen";
    public const string StartTutorial = "battlescene.tutorial";
}
