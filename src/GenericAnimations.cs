/*
 * Scale-in and scale-out tweens for transforms, using back easing with overshoot 2 over 0.25
 * seconds by default.
 */
using UnityEngine;
using DG.Tweening;

public static class GenericAnimations
{
	public static Tween xDOShow( this Transform trns, float duration = 0.25f)
	{
		// Scale starts at zero, so showing always grows from nothing, even if the object is
		// already visible.
		trns.localScale = Vector3.zero;
		return trns.DOScale(1f, duration).SetEase(Ease.OutBack, 2f);
	}

	public static Tween xDOHide( this Transform trns, float duration = 0.25f)
	{
		return trns.DOScale(0, duration).SetEase(Ease.InBack, 2f);
	}
}
