/*
 * Flashes the portrait green and back to white, each half of FLASH_ANIM.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PoisonFlash : MonoBehaviour
{
	public Image Portrait;

	public float FLASH_ANIM = 0.4f;

	public void Flash()
	{
		Sequence flashSequence = DOTween.Sequence();
		flashSequence.Append(Portrait.DOColor(Color.green, FLASH_ANIM/2));
		flashSequence.Append(Portrait.DOColor(Color.white, FLASH_ANIM/2));

		flashSequence.Play();
	}
}
