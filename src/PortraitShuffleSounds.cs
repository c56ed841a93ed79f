/*
 * Holds the flip clip and a wrapper that plays it as a one-shot.
 */
using UnityEngine;

public class PortraitShuffleSounds : Sounds
{
	public AudioClip Flip;

	public void PlayFlip()
	{
		PlaySound(Flip);
	}
}
