/// <summary>
/// Store transaction error codes fixed at zero to eight; SKErrorNone is eight, not zero.
/// </summary>
public enum IOSTransactionErrorCode
{
	SKErrorUnknown = 0,
	SKErrorClientInvalid = 1,
	SKErrorPaymentCancelled = 2,
	SKErrorPaymentInvalid = 3,
	SKErrorPaymentNotAllowed = 4,
	SKErrorStoreProductNotAvailable = 5,
	SKErrorPaymentNoPurchasesToRestore = 6,
	SKErrorPaymentServiceNotInitialized = 7,
	SKErrorNone = 8
}
