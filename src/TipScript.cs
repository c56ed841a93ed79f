/*
 * Shows and hides a tutorial tip by tweening each transform in Objects over 0.25 seconds, raising
 * Shown or Hid when the last one's tween completes; Hide also deactivates the GameObject before
 * Hid. FadeOut and FadeIn only tween the CanvasGroup alpha over 0.1 seconds and raise no event.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TipScript : MonoBehaviour
{
	public int ShowOnRound;
	public Transform[] Objects;

	public bool HasBeenShown { get; private set; }

	public event Action<TipScript> Shown;
	public event Action<TipScript> Hid;

	public void Show()
	{
		// Set before the tweens run, so code checking HasBeenShown right after Show already sees
		// true.
		HasBeenShown = true;

		gameObject.SetActive( true );

		Tween tw = null;
		foreach( var o in Objects )
			tw = o.xDOShow( 0.25f );

		tw.OnComplete( () =>
		{
			RaiseShown();
		} );
	}

	public void Hide()
	{
		for( int i = 0; i < Objects.Length - 1; i++ )
			Objects[ i ].xDOHide( 0.25f );

		Objects[ Objects.Length - 1 ].xDOHide( 0.25f ).OnComplete( () =>
		{
			gameObject.SetActive( false );

			RaiseHid();
		} );
	}

	public void FadeOut()
	{
		GetComponent<CanvasGroup>().DOFade( 0f, 0.1f );
	}

	public void FadeIn()
	{
		GetComponent<CanvasGroup>().DOFade( 1f, 0.1f );
	}

	private void RaiseShown()
	{
		if( Shown != null )
			Shown( this );
	}

	private void RaiseHid()
	{
		if( Hid != null )
			Hid( this );
	}
}
