/*
 * Shield clips: appear, block and hit, plus one reflect clip per shield variant, all played as
 * one-shots through ShieldSoundsRelay.
 */
using UnityEngine;

public class ShieldSounds : Sounds
{
	public AudioClip ShieldAppear;
	public AudioClip ShieldBlock;
	public AudioClip ShieldHit;
	public AudioClip RustyShieldReflect;
	public AudioClip ShockShieldReflect;
	public AudioClip AmplifyingShieldReflect;
	public AudioClip KineticShieldReflect;
	public AudioClip KiyomeruShieldReflect;
	public AudioClip EnforcerShieldReflect;
	public AudioClip BlackVenomShieldReflect;
}
