using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// An inventory row's horizontal scroll rect. A drag that is more vertical than horizontal is
/// handed to the parent scroll rect, and RouteToParent stays set until that drag ends.
/// </summary>
public class ExtendedScrollRect : ScrollRect
{
    public bool RouteToParent { get; private set; }

    private ScrollRect ParentScrollRect
    {
        get { return transform.parent == null ? null : transform.parent.GetComponentInParent<ScrollRect>(); }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        RouteToParent = Mathf.Abs(eventData.delta.y) > Mathf.Abs(eventData.delta.x);
        if (RouteToParent && ParentScrollRect != null)
            ParentScrollRect.OnBeginDrag(eventData);
        else
            base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (RouteToParent && ParentScrollRect != null)
            ParentScrollRect.OnDrag(eventData);
        else
            base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (RouteToParent && ParentScrollRect != null)
            ParentScrollRect.OnEndDrag(eventData);
        else
            base.OnEndDrag(eventData);
        RouteToParent = false;
    }
}
