/*
 * Gives one parameterless method per WeaponSounds clip. Each forwards its clip to PlaySound on the
 * assigned bank, which skips a null clip or a missing AudioSource. Because PlayOneShot overlaps
 * clips, several weapon sounds can play at once.
 */
using UnityEngine;

public class WeaponSoundsRelay : MonoBehaviour {

	/// <summary>
	/// Must be assigned before any Play method runs, since every method dereferences it unchecked.
	/// </summary>
	public WeaponSounds Sounds;
	
	public void PlayKnifeAttack()
	{
		Sounds.PlaySound(Sounds.KnifeAttack);
	}
	
	public void PlayVenomKnifeAttack()
	{
		Sounds.PlaySound(Sounds.VenomKnifeAttack);
	}
	
	public void PlayRocketLauncherAttack()
	{
		Sounds.PlaySound(Sounds.RocketLauncherAttack);
	}

	/// <summary>
	/// Impact is a separate call from the attack, so the two clips can start at different moments
	/// and overlap.
	/// </summary>
	public void PlayRocketLauncherImpact()
	{
		Sounds.PlaySound(Sounds.RocketLauncherImpact);
	}

	public void PlaySabotagingGunAttack()
	{
		Sounds.PlaySound(Sounds.SabotagingGunAttack);
	}

	public void PlayGlueGunAttack()
	{
		Sounds.PlaySound(Sounds.GlueGunAttack);
	}

	public void PlayKiyomeruAttack()
	{
		Sounds.PlaySound(Sounds.KiyomeruAttack);
	}

	/// <summary>
	/// Same split as the rocket launcher: the Kiyomeru impact plays apart from its attack.
	/// </summary>
	public void PlayKiyomeruImpact()
	{
		Sounds.PlaySound(Sounds.KiyomeruImpact);
	}

	public void PlayAirGunAttack()
	{
		Sounds.PlaySound(Sounds.AirGunAttack);
	}

	public void PlayEnergyPistolAttack()
	{
		Sounds.PlaySound(Sounds.EnergyPistolAttack);
	}

	public void PlayJoltAttack()
	{
		Sounds.PlaySound(Sounds.JoltAttack);
	}

	public void PlayZaytsevAttack()
	{
		Sounds.PlaySound(Sounds.ZaytsevAttack);
	}

	public void PlayCrossbowAttack()
	{
		Sounds.PlaySound(Sounds.CrossbowAttack);
	}

	public void PlayShockCrossbowAttack()
	{
		Sounds.PlaySound(Sounds.ShockCrossbowAttack);
	}

	public void PlayFlamethrowerAttack()
	{
		Sounds.PlaySound(Sounds.FlamethrowerAttack);
	}

	public void PlaySniperAttack()
	{
		Sounds.PlaySound(Sounds.SniperAttack);
	}

	public void PlayShotgunAttack()
	{
		Sounds.PlaySound(Sounds.ShotgunAttack);
	}

	/// <summary>
	/// One reload clip serves all weapons; no method here plays a weapon-specific reload.
	/// </summary>
	public void PlayWeaponReload()
	{
		Sounds.PlaySound(Sounds.WeaponReload);
	}

	/// <summary>
	/// Flight is separate from the crossbow attack clips, so each can be triggered independently.
	/// </summary>
	public void PlayArrowFlight()
	{
		Sounds.PlaySound(Sounds.ArrowFlight);
	}

	public void PlayZap()
	{
		Sounds.PlaySound(Sounds.Zap);
	}
}
