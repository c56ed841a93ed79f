/*
 * Shows a one-time tip pointing at the battle history panel after a round resolves against an
 * opponent item whose NameType is "Dynamo". Start hides the three tip parts and subscribes to the
 * round resolver and the history toggle, and OnDestroy removes both handlers. CheckForHistoryTip
 * unsubscribes itself once TipsService reports the tip is no longer due or once it has shown the
 * tip, so it shows at most once per scene. Opening the history hides a visible tip and marks it
 * shown in TipsService.
 */
using UnityEngine;
using SystemScripts.Items;
using UnityEngine.UI;
using DG.Tweening;

public class BattleSceneTips : MonoBehaviour {
    public GameObject HistoryTip;
    public ContextualHandTip HistoryPointer;
    public TextBoxScript HistoryTipText;

    public History History;
    public RoundResolver RoundResolver;

    const string HISTORY_TRIGGER_ITEM = "Dynamo";

    /// <summary>
    /// The tip parts start hidden and stay hidden until ShowHistoryTip turns them on.
    /// </summary>
    void Start() {
        HistoryTip.SetActive(false);
        HistoryPointer.gameObject.SetActive(false);
        HistoryTipText.gameObject.SetActive(false);

        RoundResolver.OnRoundResolvedAnims += CheckForHistoryTip;
        History.HistoryToggled += HistoryToggled;
    }

    void OnDestroy() {
        RoundResolver.OnRoundResolvedAnims -= CheckForHistoryTip;
        History.HistoryToggled -= HistoryToggled;
    }

    public void ShowHistoryTip() {
        HistoryTip.SetActive(true);
        HistoryPointer.ShowTapTip();
        HistoryTipText.Show();
    }

    void CheckForHistoryTip(IItemData oponentItem, bool gameHasEnded) {
        // Rounds with no opponent item, and the final round, are skipped, but the handler stays
        // subscribed for later rounds.
        if (oponentItem == null || gameHasEnded) {
            return;
        }
        if (!Singleton<TipsService>.Instance.HistoryTip_ShouldShow()) {
            RoundResolver.OnRoundResolvedAnims -= CheckForHistoryTip;
            return;
        }
        if (oponentItem.NameType == HISTORY_TRIGGER_ITEM) {            
            ShowHistoryTip();
            RoundResolver.OnRoundResolvedAnims -= CheckForHistoryTip;
        }
    }

    /// <summary>
    /// Any opening of the history counts as having seen the tip, even if it was never displayed;
    /// closing it (isOn false) does nothing.
    /// </summary>
    void HistoryToggled(bool isOn) {
        if (isOn) {
            if (HistoryTip.activeSelf) {
                HistoryTip.SetActive(false);
                HistoryPointer.HideTip();
                HistoryTipText.Hide();
                arrowTipSeq.Kill();
            }
            Singleton<TipsService>.Instance.HistoryTip_Shown();
        }
    }

    Sequence arrowTipSeq;
    void StartArrowAnim(Transform arrow) {
        arrowTipSeq = DOTween.Sequence();
        arrowTipSeq.Append(arrow.DOMoveX(arrow.position.x - 20, 0.75f).SetEase(Ease.Linear));
        arrowTipSeq.Append(arrow.DOMoveX(arrow.position.x, 0.75f).SetEase(Ease.Linear));
        arrowTipSeq.SetLoops(-1);
        arrowTipSeq.Play();
    }
}
