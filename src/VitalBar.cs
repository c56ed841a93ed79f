/*
 * Draws an integer as a bar whose width is a share of its full width. Setting Value resizes at
 * once; ChangeValueAnimated stores the new value immediately, covers the gained or lost span with
 * a change panel, and after a delay of ANIM_TIME tweens bar and panel over another ANIM_TIME, then
 * hides the panel and runs the callback. Awake must measure the full width before Start applies
 * the value.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

public class VitalBar : MonoBehaviour
{
    public int Value
    {
        get { return value; }
        set
        {
            // Example: MIN 0, MAX 200, value 50 gives 0.25 of maxWidth.
            var normalizedWidth = CalcNormalizedWidth(value);

            transform.ToRect().sizeDelta = new Vector2(
                normalizedWidth * maxWidth,
                transform.ToRect().sizeDelta.y
            );
            this.value = value;
        }
    }
    public GameObject ChangePanel;

    public int MIN = 0;
    public int MAX = 200;

    public float ANIM_TIME = 0.75f;

    private int value;
    private float maxWidth;

    protected void Awake()
    {
        // Full width is read here, before the size is set to the parent's below.
        maxWidth = transform.ToRect().rect.width;
        ChangePanel.GetComponent<Image>().enabled = false;

        // Pivot and anchors at the left middle make width changes grow and shrink from the left
        // edge.
        transform.ToRect().SetPivotAndAnchors(new Vector2(0, 0.5f));

        var parentRect = transform.parent.ToRect().rect.size;

        transform.ToRect().sizeDelta = parentRect;
        ChangePanel.transform.ToRect().sizeDelta = parentRect;
    }

    protected void Start()
    {
        Value = value;
    }

    public void ChangeValueAnimated(int newValue, Action onComplete = null)
    {
        // Tweens still pending under this id are finished first, so the new animation starts from
        // their end width.
        DOTween.Complete(GetInstanceID());
        newValue = newValue.Clamp(MIN, MAX);

        value = newValue;

        var normalizedValue = this.CalcNormalizedWidth(newValue);
        var normalizedCurrentValue = transform.ToRect().rect.width / this.maxWidth;

        var toX = maxWidth * normalizedValue;
        var fromX = maxWidth * normalizedCurrentValue;
        var changeWidth = Mathf.Abs(maxWidth * (normalizedCurrentValue - normalizedValue));

        ChangeToInternal(normalizedValue, normalizedCurrentValue, toX, fromX, changeWidth, onComplete);
    }

    private float CalcNormalizedWidth(int changeTo)
    {
        changeTo = changeTo.Clamp(MIN, MAX);

        // Example: 150 with MIN 0 and MAX 200 gives 0.75.
        var normalizedValue = (float)changeTo / (MAX - MIN);

        return normalizedValue;
    }

    private void ChangeToInternal(float to, float from, float toX, float fromX, float changeWidth, Action onComplete)
    {
        ChangePanel.GetComponent<Image>().enabled = true;

        var changePanelRect = ChangePanel.transform.ToRect();
        var anchoredPosition = changePanelRect.anchoredPosition;
        // The panel starts at the left end of the changed span: the new end when shrinking, the
        // old end when growing.
        anchoredPosition.x = (from > to) ? toX : fromX;
        changePanelRect.anchoredPosition = anchoredPosition;
        changePanelRect.SetWidth(changeWidth);

        Vector2 sizeTo = new Vector2(0, changePanelRect.sizeDelta.y);

        // The shared delay and id let the Complete in ChangeValueAnimated finish all three tweens
        // together.
        var tparams = new TweenParams()
                        .SetDelay(ANIM_TIME)
                        .SetId(GetInstanceID());

        changePanelRect.DOSizeDelta(sizeTo, ANIM_TIME).SetAs(tparams);

        if (from < to)
        {
            var moveTo = new Vector2(toX, anchoredPosition.y);
            // When growing, the panel also slides to the new end while it shrinks to zero width.
            changePanelRect.DOAnchorPos(moveTo, ANIM_TIME).SetAs(tparams);
        }

        transform.ToRect().DOSizeDelta(new Vector2(toX, transform.ToRect().sizeDelta.y), ANIM_TIME).SetAs(tparams).OnComplete(delegate
        {
            ChangePanel.GetComponent<Image>().enabled = false;
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
