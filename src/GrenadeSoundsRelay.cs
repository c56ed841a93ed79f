/*
 * Maps each GrenadeSounds clip to a parameterless method. The method forwards the clip to
 * PlaySound, where a null clip is ignored.
 */
using UnityEngine;

public class GrenadeSoundsRelay : MonoBehaviour {

	/// <summary>
	/// Must be assigned first, since every method dereferences it unchecked.
	/// </summary>
	public GrenadeSounds Sounds;
	
	public void PlayGrenadeThrow()
	{
		Sounds.PlaySound(Sounds.GrenadeThrow);
	}
	
	public void PlayGrenadeExplode()
	{
		Sounds.PlaySound(Sounds.GrenadeExplode);
	}

	public void PlayZaytsevExplode()
	{
		Sounds.PlaySound(Sounds.ZaytsevExplode);
	}

	public void PlayKiyomeruExplode()
	{
		Sounds.PlaySound(Sounds.KiyomeruExplode);
	}

	public void PlayGlueGrenadeExplode()
	{
		Sounds.PlaySound(Sounds.GlueGrenadeExplode);
	}

	public void PlayToxicSocksExplode()
	{
		Sounds.PlaySound(Sounds.ToxicSocksExplode);
	}
}
