/*
 * Animates a hand pointer in two looping modes. The tap mode alternates the up and tapping sprites
 * with a pulsing circle. The drag mode moves the hand from StartingTarget to EndTarget and back.
 * Each step schedules the next through DOTween completion callbacks. The loop ends when HideTip,
 * OnDisable or OnDestroy clears isEnabled, because each looping step checks that flag first.
 * KillAllAnims kills tweens on the hand and circle transforms, including the sequences tagged with
 * SetId(transform).
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ContextualHandTip : MonoBehaviour {
    public GameObject PointerTap;
    public GameObject PointerUp;
    public GameObject Circle;
    public Transform StartingTarget;
    public Transform EndTarget;

    private bool isEnabled;
    private bool firstShow;
    public float AnimDuration = 2;

    /// <summary>
    /// A Show call can come before Start runs, so Start resets the sprites only when no show has
    /// set isEnabled.
    /// </summary>
    void Start() {
        if (!isEnabled) {
            SetStateHidden();
            return;
        }
    }

    void OnDestroy() {
        isEnabled = false;
    }

    void OnDisable() {
        isEnabled = false;
    }

    void SetStateHidden() {
        PointerTap.SetActive(false);
        PointerUp.SetActive(false);
        Circle.SetActive(false);
    }

    void SetStateDown() {
        PointerTap.SetActive(true);
        PointerUp.SetActive(false);
        Circle.SetActive(true);
    }

    void SetStateUp() {
        PointerTap.SetActive(false);
        PointerUp.SetActive(true);

        Circle.SetActive(false);
    }

    void KillAllAnims() {
        DOTween.Kill(transform);
        DOTween.Kill(Circle.transform);
    }

    public void ShowDragTip() {
        KillAllAnims();

        isEnabled = true;
        this.gameObject.SetActive(true);

        firstShow = true;
        SetStateDown();

        // Scaling from zero lets xDOShow grow the hand in at its start point.
        this.transform.localScale = Vector3.zero;
        this.transform.position = StartingTarget.position;
        this.transform.xDOShow().OnComplete(StartMovingDragTip);
    }

    public void ShowTapTip() {
        KillAllAnims();

        isEnabled = true;
        this.gameObject.SetActive(true);

        this.transform.localScale = Vector3.zero;
        this.transform.position = StartingTarget.position;

        SetStateUp();
        this.transform.xDOShow(0.25f).OnComplete(ChangeTapTipUp);
    }

    public void HideTip() {
        this.transform.xDOHide().OnComplete(HideTipClearings);
    }

    void HideTipClearings() {
        isEnabled = false;
        this.gameObject.SetActive(false);
        KillAllAnims();
    }

    void StartMovingDragTip() {
        if (!isEnabled) {
            return;
        }
        this.transform.position = StartingTarget.position;

        // On the first pass, a circle that already has non-zero scale skips the pop-in and the
        // hand moves at once. Later passes always re-show the circle, because HideDragCircle
        // shrank it.
        if (firstShow) {
            if (Circle.transform.localScale.x != 0) {
                firstShow = false;
                MoveDragTipToTarget();
                return;
            }
        }

        SetStateDown();
        Circle.transform.xDOShow(0.25f).OnComplete(MoveDragTipToTarget);        
    }

    void MoveDragTipToTarget() {
        this.transform.DOMove(EndTarget.position, AnimDuration).
            SetEase(Ease.Linear).
            OnComplete(HideDragCircle);
    }

    void HideDragCircle() {
        if (!isEnabled) {
            return;
        }
        Circle.transform.xDOHide().OnComplete(MoveDragTipBack);
    }

    void MoveDragTipBack() {
        SetStateUp();
        // The return trip takes half of AnimDuration, so 1 second with the default of 2.
        this.transform.DOMove(StartingTarget.position, AnimDuration * 0.5f).
            SetEase(Ease.Linear).
            OnComplete(StartMovingDragTip);
    }

    void HideTapCircle() {
        Circle.transform.xDOHide().OnComplete(ChangeTapTipUp);
    }

    /// <summary>
    /// Tap cycle: pointer up for 0.5 s, then down while the circle grows over 0.25 s, held for 0.5
    /// s, then the circle shrinks and the cycle repeats.
    /// </summary>
    void ChangeTapTipUp() {
        if (!isEnabled) {
            return;
        }

        SetStateUp();
        Sequence sq = DOTween.Sequence().SetId(transform);
        sq.AppendInterval(0.5f);
        sq.AppendCallback(ChangeTapTipDown);
        sq.Play();
    }

    void ChangeTapTipDown() {
        if (!isEnabled) {
            return;
        }
        SetStateDown();
        Sequence sq = DOTween.Sequence().SetId(transform);
        sq.Append(Circle.transform.xDOShow(0.25f));
        sq.AppendInterval(0.5f);
        sq.AppendCallback(HideTapCircle);
        sq.Play();
    }
}
