/*
 * Connects the scrap packs to Unity IAP through a fixed order of calls. Start registers every pack
 * as a consumable under its platform's store id and starts initialization, with this component as
 * the listener. OnInitialized then keeps the controller and attaches each pack's Product, which
 * Buy needs before it can start a purchase. When the store reports a payment, ProcessPurchase
 * finds the pack by that same id, reports it and asks the server for the pack's scrap. StoreId is
 * the one place the id is chosen, so registration, lookup and matching always agree.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The shop's real-money scrap packs. internalPacks is filled in the inspector; once the store has
/// initialized, CurrencyPacks holds the same packs, in the same order, each with its store Product.
/// Only a paid purchase adds scrap: it is reported to analytics and sent to the server.
/// </summary>
public class InAppPurchases : MonoBehaviour, IStoreListener {
    /// <summary>
    /// This is filled in the inspector, or in the main scene by code right after AddComponent;
    /// Start reads it once, so packs added later are never registered.
    /// </summary>
    public VirtualCurrencyPack[] internalPacks = new VirtualCurrencyPack[0];

    public readonly ServerProp<VirtualCurrencyPack[]> CurrencyPacks = new ServerProp<VirtualCurrencyPack[]>();

    private IStoreController store;

    private void Start()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var pack in internalPacks)
        {
            builder.AddProduct(StoreId(pack), ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void Buy(int packIndex)
    {
        // store stays null until OnInitialized, and for good if initialization fails, so Buy does
        // nothing then; the index check rejects anything outside 0 to Length - 1, such as 3 when
        // there are three packs.
        if (store == null || packIndex < 0 || packIndex >= internalPacks.Length)
        {
            Singleton<Logger>.Instance.LogError(LogTag.InAppPurchases, "Cannot buy pack " + packIndex + ": the store is not ready or there is no such pack.");
            return;
        }
        var pack = internalPacks[packIndex];
        Singleton<Logger>.Instance.Log(LogTag.InAppPurchases, "Buying " + pack.Name + " (" + StoreId(pack) + ")");
        store.InitiatePurchase(pack.Product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        store = controller;
        foreach (var pack in internalPacks)
        {
            pack.Product = controller.products.WithID(StoreId(pack));
        }
        Singleton<Logger>.Instance.Log(LogTag.InAppPurchases, "Store initialized with " + internalPacks.Length + " packs");
        CurrencyPacks.SetValueAndReady(internalPacks);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // CurrencyPacks stays not ready, so the buttons keep their default prices.
        Singleton<Logger>.Instance.LogError(LogTag.InAppPurchases, "Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        VirtualCurrencyPack pack = null;
        // The loop has no break, so if two packs share a store id, the last matching one wins.
        foreach (var p in internalPacks)
        {
            if (StoreId(p) == product.definition.id)
            {
                pack = p;
            }
        }
        if (pack == null)
        {
            Singleton<Logger>.Instance.LogError(LogTag.InAppPurchases, "Paid for unknown product " + product.definition.id);
            // Returning Complete tells Unity IAP the transaction is done, so an unmatched product
            // is not delivered again either.
            return PurchaseProcessingResult.Complete;
        }

        Singleton<Logger>.Instance.Log(LogTag.InAppPurchases, "Paid for " + pack.Name + ", order " + product.transactionID);
        Singleton<AnalyticsService>.Instance.PlayerBoughtCurrencyPack(pack, product.transactionID);

        ExtensionCommand cmd = new ExtensionCommand(Requests.ShopPurchaseScrap);
        cmd.Params["amount"] = pack.ScrapAmount;
        // Complete is returned as soon as the request is sent; no server reply is awaited here.
        Singleton<Server>.Instance.Send(cmd);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // product can be null here, so the log falls back to a fixed text.
        string id = product == null ? "unknown product" : product.definition.id;
        Singleton<Logger>.Instance.Log(LogTag.InAppPurchases, "Purchase of " + id + " failed: " + reason);
    }

    private static string StoreId(VirtualCurrencyPack pack)
    {
        return Application.platform == RuntimePlatform.IPhonePlayer ? pack.ID_iOS : pack.ID;
    }
}
