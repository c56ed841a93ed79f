/*
 * A single counter clip slot. Callers play it through PlaySound.
 */
using UnityEngine;

public class ScrapWidgetSounds : Sounds
{
	public AudioClip ScrapWidgetCount;
}
