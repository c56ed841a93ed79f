/*
 * Status-effect clip slots, played as one-shots through StatusEffectSoundsRelay.
 */
using UnityEngine;

public class StatusEffectSounds : Sounds
{
	public AudioClip Empower;
	public AudioClip Cleanse;
	public AudioClip EnergyLeak;
	public AudioClip Poison;
	public AudioClip Disable;
	public AudioClip Overcharge;
	public AudioClip Protection;
}
