/*
 * Shows one scrap pack on a shop button and forwards taps to the InAppPurchases object in the
 * scene. Start fills the labels from the built-in pack list at PackIndex. After 0.1 s it
 * subscribes once to the store's pack list and refills the labels from the store's pack at the
 * same index. The Pack setter does every label update; it prefers the store's localized price and,
 * on Android only, falls back to a yuan price.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using DG.Tweening;

public class BuyScrapButtonScript : MonoBehaviour {
    public Text Title, ScrapAmount, RealMoney;
    public Image Icon;
    public int PackIndex;

    private VirtualCurrencyPack pack;
    public VirtualCurrencyPack Pack
    {
        get
        {
            return pack;
        }
        private set
        {
            pack = value;
            Title.text = Localization.Translate(value.Name);
            ScrapAmount.text = value.ScrapAmount.ToString() + Localization.Translate(" scrap");

            // With no store price, platforms other than Android keep whatever price text the label
            // already had.
            if (string.IsNullOrEmpty(value.MarketPriceAndCurrency))
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    // Debug builds always show ￥0.01, while release builds prefix the pack's
                    // default price, so 6 becomes ￥6.
                    RealMoney.text = Debug.isDebugBuild ? "￥0.01" : "￥" + value.AndroiDefaultdPrice;
                }
            }
            else
            {
                RealMoney.text = value.MarketPriceAndCurrency;
            }
        }
    }

    private void Start()
    {
        var inApp = FindObjectOfType<InAppPurchases>();

        Pack = inApp.internalPacks[PackIndex];

        this.Invoke(() =>
        {
            inApp.CurrencyPacks.Once((packs) =>
            {
                var pack = packs[PackIndex];
                Pack = pack;
            });
        }, 0.1f);
    }

    public void Buy()
    {
        InAppPurchases inApp = FindObjectOfType<InAppPurchases>();
        // Without an InAppPurchases in the scene, a tap only logs an error.
        if (inApp == null)
        {
            Singleton<Logger>.Instance.LogError("Purchase failed because InAppPurchases script cannot be found.");
        }
        else
        {
            inApp.Buy(PackIndex);
        }
    }
}

public class VirtualCurrencyPack {
    public string Name { get; set; }
    public string ID { get; set; }
    public string ID_iOS { get; set; }
    public int ScrapAmount { get; set; }
    public Product Product { get; set; }
    public double AndroiDefaultdPrice { get; set; }

    public string MarketPriceAndCurrency
    {
        get
        {
            // This is null until a store Product is attached, which is what sends the setter to
            // its fallback.
            return Product == null ? null : Product.metadata.localizedPriceString;
        }
    }
}
