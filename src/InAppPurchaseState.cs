/// <summary>
/// Purchase state.
/// </summary>
public enum InAppPurchaseState {
	/// <summary>
	/// Purchased is 0, so an unset state reads as Purchased. Initialise it explicitly.
	/// </summary>
	Purchased,
	Failed,
	Deferred,
	Restored
}
