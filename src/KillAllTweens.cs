/*
 * Kills every running DOTween tween, without completing it, when this object is destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class KillAllTweens : MonoBehaviour
{

	private void OnDestroy ()
	{
		DOTween.KillAll (false);
	}
}
