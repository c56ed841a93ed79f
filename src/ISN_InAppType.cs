/// <summary>
/// In App type.
/// </summary>
public enum ISN_InAppType {
	/// <summary>
    /// Use this product type for such items as extra lives or coins that can be purchased repeatedly.
    /// </summary>
	Consumable,
	/// <summary>
    /// Use this non-consumable type for in-app purchase items that unlock a premium service or functionality,
    /// such as an ad-free version of your app. Such purchases are one-time only, and the customer does not lose
    /// access to them.
    /// </summary>
	NonConsumable,
}
