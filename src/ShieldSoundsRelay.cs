/*
 * Gives one parameterless method per ShieldSounds clip. Each forwards the clip to PlaySound, which
 * skips a null clip or a missing AudioSource.
 */
using UnityEngine;

public class ShieldSoundsRelay : MonoBehaviour {

	/// <summary>
	/// Must be assigned before use, because the methods dereference it without a check.
	/// </summary>
	public ShieldSounds Sounds;
	
	public void PlayShieldAppear()
	{
		Sounds.PlaySound(Sounds.ShieldAppear);
	}

	public void PlayShieldBlock()
	{
		Sounds.PlaySound(Sounds.ShieldBlock);
	}

	public void PlayShieldHit()
	{
		Sounds.PlaySound(Sounds.ShieldHit);
	}

	/// <summary>
	/// Each reflect method plays one variant's clip. Choosing which variant applies is left to the
	/// caller.
	/// </summary>
	public void PlayRustyShieldReflect()
	{
		Sounds.PlaySound(Sounds.RustyShieldReflect);
	}

	public void PlayShockShieldReflect()
	{
		Sounds.PlaySound(Sounds.ShockShieldReflect);
	}
	
	public void PlayAmplifyingShieldReflect()
	{
		Sounds.PlaySound(Sounds.AmplifyingShieldReflect);
	}

	public void PlayKineticShieldReflect()
	{
		Sounds.PlaySound(Sounds.KineticShieldReflect);
	}

	public void PlayKiyomeruShieldReflect()
	{
		Sounds.PlaySound(Sounds.KiyomeruShieldReflect);
	}

	public void PlayEnforcerShieldReflect()
	{
		Sounds.PlaySound(Sounds.EnforcerShieldReflect);
	}

	public void PlayBlackVenomShieldReflect()
	{
		Sounds.PlaySound(Sounds.BlackVenomShieldReflect);
	}
}
