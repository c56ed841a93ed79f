/*
 * Weapon clips: one attack clip per weapon, and impact clips for the rocket launcher and Kiyomeru.
 * It also holds shared reload, arrow-flight and zap clips, all played as one-shots by
 * WeaponSoundsRelay.
 */
using UnityEngine;

public class WeaponSounds : Sounds
{
	public AudioClip KnifeAttack;
	public AudioClip VenomKnifeAttack;
	public AudioClip RocketLauncherAttack;
	public AudioClip RocketLauncherImpact;
	public AudioClip SabotagingGunAttack;
	public AudioClip GlueGunAttack;
	public AudioClip KiyomeruAttack;
	public AudioClip KiyomeruImpact;
	public AudioClip AirGunAttack;
	public AudioClip EnergyPistolAttack;
	public AudioClip JoltAttack;
	public AudioClip ZaytsevAttack;
	public AudioClip CrossbowAttack;
	public AudioClip ShockCrossbowAttack;
	public AudioClip FlamethrowerAttack;
	public AudioClip SniperAttack;
	public AudioClip ShotgunAttack;
	public AudioClip WeaponReload;
	public AudioClip ArrowFlight;
	public AudioClip Zap;
}
