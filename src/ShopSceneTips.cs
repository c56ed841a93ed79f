/*
 * Walks a new player through two shop purchases: first the weapon bag upgrade, then the first item
 * box. CheckForTips runs once all tips are initialised and again on every scene state change. When
 * a purchase tip is due and the scene is not on Shop1, it requests Shop1, and the resulting state
 * change re-enters CheckForTips to show the tip. While a tip is up, the header is hidden and
 * shortcut-menu state changes are disabled. Only the item box click re-enables them, so both steps
 * run as one locked sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopSceneTips : MonoBehaviour {
    public SceneManager SceneManager;
    public ShortcutMenu ShortcutMenu;
    public MainMenuHeader MainMenuHeader;

    public GameObject UpgradeBagTipsWrapper;
    public TextBoxScript UpgradeBagTextbox;
    public ContextualHandTip UpgradeBagHandTip;

    public GameObject BuyItemTipsWrapper;
    public TextBoxScript BuyItemTextbox;
    public ContextualHandTip BuyItemHandTip;

    public Button BuyUpgradeButton;
    public Button BuyItemButton;

    void Start() {
        UpgradeBagTipsWrapper.SetActive(false);
        BuyItemTipsWrapper.SetActive(false);

        SceneManager.StateChanged += OnSceneManagerStateChanged;
        Singleton<TipsService>.Instance.AllTipsInited.Once((_) => {
            CheckForTips();
        });
    }    

    void OnDestroy() {
        BuyItemButton.onClick.RemoveListener(BuyItemClicked);
        SceneManager.StateChanged -= OnSceneManagerStateChanged;
    }

    void CheckForTips() {
        if (SceneManager.State == MainSceneState.NotLoaded || !Singleton<TipsService>.Instance.AllTipsInited.Value) {
            return;
        }

        if (Singleton<TipsService>.Instance.BuyFirstWeaponBag_ShouldShow()) {

            // The bag tip takes priority, and the item box tip is checked only once the bag is
            // marked shown.
            if (SceneManager.State != MainSceneState.Shop1) {
                GoToShopScreen();
                return;
            }

            ShowUpgradeBagTip();

        } else if (Singleton<TipsService>.Instance.BuyFirstItemBox_ShouldShow()) {
            if (SceneManager.State != MainSceneState.Shop1) {
                GoToShopScreen();
                return;
            }
            ShowBuyItemTip();
        }
    }

    void OnSceneManagerStateChanged(MainSceneState state) {
        CheckForTips();
    }

    void GoToShopScreen() {
        SceneManager.SetState(MainSceneState.Shop1, true);
    }

    /// <summary>
    /// The active-wrapper check keeps repeated state changes from stacking click listeners or
    /// restarting the hand animation.
    /// </summary>
    public void ShowUpgradeBagTip() {
        if (UpgradeBagTipsWrapper.gameObject.activeSelf) {
            return;
        }

        ShortcutMenu.DisableStateChanges();
        MainMenuHeader.Hidden = true;
        UpgradeBagTipsWrapper.SetActive(true);
        UpgradeBagTextbox.Show();
        UpgradeBagHandTip.ShowTapTip();
        BuyUpgradeButton.onClick.AddListener(BuyBagClicked);
    }

    void BuyBagClicked() {        
        UpgradeBagHandTip.HideTip();
        // The header and menu stay locked here, and the re-check after the hide carries them
        // straight into the item box tip.
        UpgradeBagTextbox.Hide().OnComplete(() => {
            UpgradeBagTipsWrapper.SetActive(false);        
            CheckForTips();
        });
        BuyUpgradeButton.onClick.RemoveListener(BuyBagClicked);
        // Marking the bag done here lets the CheckForTips after the hide move on to the item box tip.
        Singleton<TipsService>.Instance.BuyFirstWeaponBag_Shown();
    }

    public void ShowBuyItemTip() {
        if (BuyItemTipsWrapper.activeSelf) {
            return;
        }

        ShortcutMenu.DisableStateChanges();
        MainMenuHeader.Hidden = true;
        BuyItemTipsWrapper.SetActive(true);
        BuyItemTextbox.Show();
        BuyItemHandTip.ShowTapTip();
        BuyItemButton.onClick.AddListener(BuyItemClicked);
    }

    /// <summary>
    /// Ends the shop tutorial by restoring the header and shortcut menu at once, without waiting
    /// for the text box hide.
    /// </summary>
    public void BuyItemClicked() {
        ShortcutMenu.EnableStateChanges();
        MainMenuHeader.Hidden = false;

        BuyItemButton.onClick.RemoveListener(BuyItemClicked);
        BuyItemHandTip.HideTip();
        BuyItemTextbox.Hide().OnComplete(() => {
            BuyItemTipsWrapper.SetActive(false);
            
        });
        Singleton<TipsService>.Instance.BuyFirstItemBox_Shown();
    }
}
