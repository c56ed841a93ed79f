/*
 * Guides the player through the play flow on the main menu while TipsService says the play-captain
 * tip is due. Outside state Play1 it points at the play control. On Play1 it points at the
 * captain, hides the play tip and the header, and blocks shortcut-menu state changes. It re-checks
 * on each state change and once all tips are initialised, but never marks the tip shown itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayCaptainMainMenuTip : MonoBehaviour
{
    public GeneralHandTipScript TapOnPlayTip;
    public GeneralHandTipScript TapOnCaptainTip;
    public SceneManager SceneManager;
    public MainMenuHeader Header;
    public ShortcutMenu ShorcutMenu;

    void Start() {
        Singleton<TipsService>.Instance.AllTipsInited.Once((_) => {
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

        if (!Singleton<TipsService>.Instance.PlayCaptain_ShouldShow()) {            
            return;
        }

        if (SceneManager.State == MainSceneState.Play1) {            
            TapOnCaptainTip.ShowTapTip();
            if (TapOnPlayTip.gameObject.activeSelf) {
                TapOnPlayTip.HideTip();
            }                        
            Header.Hidden = true;
            ShorcutMenu.DisableStateChanges();
        } else {            
            TapOnPlayTip.ShowTapTip();
        }
    }

    void OnSceneManagerStateChanged(MainSceneState state) {
        CheckTips();
    }
}
