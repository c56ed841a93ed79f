/*
 * Shows a tap tip on the fight button while the play-captain tip is due. Pressing the fight button
 * marks that tip shown, whether or not the tip was displayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayCaptainProvingGroundsTip : MonoBehaviour {
    public GeneralHandTipScript TapFightButtonTip;
    public Button FightButton;

    void Start() {
        Singleton<TipsService>.Instance.AllTipsInited.Once((_) => {
            if (Singleton<TipsService>.Instance.PlayCaptain_ShouldShow()) {
                TapFightButtonTip.ShowTapTip();
            }
        });
        FightButton.onClick.AddListener(OnFightButtonTapped);
    }

    void OnDestroy() {
        FightButton.onClick.RemoveListener(OnFightButtonTapped);
    }

    void OnFightButtonTapped() {
        Singleton<TipsService>.Instance.PlayCaptain_Shown();
    }
}
