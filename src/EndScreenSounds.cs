/*
 * End-screen clip slots. They have no wrappers here; callers pass them to PlaySound.
 */
using UnityEngine;

public class EndScreenSounds : Sounds
{
	public AudioClip EpicWin;
	public AudioClip Defeat;
	public AudioClip ScrapLockerOpen;
}
