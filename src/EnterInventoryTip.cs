/*
 * Chooses which main-menu hand tip to show, checking once TipsService reports all tips initialised
 * and again on every scene state change. On the Inventory state, a due enter-inventory tip
 * replaces the pistol tip and is marked shown. Otherwise a due equip-pistol tip is shown and
 * marked. Otherwise a leftover inventory-building tip is hidden.
 */
using UnityEngine;
using SystemScripts.Items;
using UnityEngine.UI;

public class EnterInventoryTip : MonoBehaviour {    
    public GeneralHandTipScript EquipPistolTip;
    public GeneralHandTipScript TapOnInventoryBuildingTip;    
    public SceneManager SceneManager;    
    public MainMenuHeader Header;
    public ShortcutMenu ShortcutMenu;

    void Start() {
        Singleton<TipsService>.Instance.AllTipsInited.Once((_) => {
            // The callback can fire after this component is destroyed, and Unity's overloaded
            // equality makes a destroyed object compare equal to null.
            if (this == null || this.Equals(null)) {
                return;
            }
            CheckTips();
        });
        SceneManager.StateChanged += OnSceneManagerStateChanged;
    }

    void OnDestroy() {
        SceneManager.StateChanged -= OnSceneManagerStateChanged;
    }

    void CheckTips() {
        if (SceneManager.State == MainSceneState.NotLoaded || !Singleton<TipsService>.Instance.AllTipsInited.Value) {
            return;            
        }

        if (SceneManager.State == MainSceneState.Inventory && Singleton<TipsService>.Instance.EnterInventory_ShouldShow()) {
            if (EquipPistolTip.gameObject.activeSelf) {
                EquipPistolTip.HideTip();
            }            
            TapOnInventoryBuildingTip.ShowTapTip();
            Singleton<TipsService>.Instance.EnterInventory_Shown();
        } else if (Singleton<TipsService>.Instance.EquipPistol_ShouldShow()) {
            EquipPistolTip.ShowTapTip();
            Singleton<TipsService>.Instance.EquipPistol_Shown();
        } else if(TapOnInventoryBuildingTip.gameObject.activeSelf) {
            TapOnInventoryBuildingTip.HideTip();
        }
    }

    void OnSceneManagerStateChanged(MainSceneState state) {
        CheckTips();
    }
}
