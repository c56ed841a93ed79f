/*
 * A VitalBar that swaps its background, fill and change-panel colours between two sets. Start
 * stores the second-state colours as the other set; each ToggleState applies the stored set and
 * keeps the current colours in its place, so a second call restores the first look.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TwoStateVitalBar : VitalBar
{
    public Color SecondState_BackgroundColor;
    public Color SecondState_BarColor;
    public Color SecondState_ChangeColor;

    private Color prevBackgroundColor;
    private Color prevBarColor;
    private Color prevChangeColor;

    protected void Start()
    {
        base.Start();
        prevBackgroundColor = SecondState_BackgroundColor;
        prevBarColor = SecondState_BarColor;
        prevChangeColor = SecondState_ChangeColor;
    }

    public void ToggleState()
    {
        // The background is the Image on the bar's parent, the fill is on the bar itself.
        var background = transform.parent.GetComponent<Image>();
        var filler = transform.GetComponent<Image>();
        var change = ChangePanel.GetComponent<Image>();

        var backgroundCache = background.color;
        var fillerCache = filler.color;
        var changeCache = change.color;

        background.color = prevBackgroundColor;
        filler.color = prevBarColor;
        change.color = prevChangeColor;

        prevBackgroundColor = backgroundCache;
        prevBarColor = fillerCache;
        prevChangeColor = changeCache;
    }
}
