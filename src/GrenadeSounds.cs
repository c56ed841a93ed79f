/*
 * Grenade clips: one throw clip and five explosion variants, played as one-shots through
 * GrenadeSoundsRelay.
 */
using UnityEngine;

public class GrenadeSounds : Sounds
{
	public AudioClip GrenadeThrow;
	public AudioClip GrenadeExplode;
	public AudioClip ZaytsevExplode;
	public AudioClip KiyomeruExplode;
	public AudioClip GlueGrenadeExplode;
	public AudioClip ToxicSocksExplode;
}
