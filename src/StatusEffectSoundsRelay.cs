/*
 * Maps each StatusEffectSounds clip to a parameterless method. The method forwards the clip to
 * PlaySound, which ignores null clips.
 */
using UnityEngine;


public class StatusEffectSoundsRelay : MonoBehaviour {

	/// <summary>
	/// Must be set before any method runs; it is used without a null check.
	/// </summary>
	public StatusEffectSounds Sounds;

	public void PlayEmpower()
	{
		Sounds.PlaySound(Sounds.Empower);
	}
	
	public void PlayCleanse()
	{
		Sounds.PlaySound(Sounds.Cleanse);
	}

	public void PlayEnergyLeak()
	{
		Sounds.PlaySound(Sounds.EnergyLeak);
	}

	public void PlayPoison()
	{
		Sounds.PlaySound(Sounds.Poison);
	}

	public void PlayDisable()
	{
		Sounds.PlaySound(Sounds.Disable);
	}

	public void PlayOvercharge()
	{
		Sounds.PlaySound(Sounds.Overcharge);
	}

	public void PlayProtection()
	{
		Sounds.PlaySound(Sounds.Protection);
	}
}
