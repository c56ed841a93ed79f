/*
 * Gives one parameterless method per BatterySounds clip. Each method hands that clip to PlaySound
 * on the assigned BatterySounds, so it plays as a one-shot.
 */
using UnityEngine;

public class BatterySoundsRelay : MonoBehaviour {

	/// <summary>
	/// Must be assigned before any Play method runs, because the methods dereference it unchecked.
	/// PlaySound still skips a null clip or a missing AudioSource, so an unset clip only stays
	/// silent.
	/// </summary>
	public BatterySounds Sounds;
	
	public void PlayBatteryAppear()
	{
		Sounds.PlaySound(Sounds.BatteryAppear);
	}
	
	public void PlayBatteryRecharge()
	{
		Sounds.PlaySound(Sounds.BatteryRecharge);
	}
	
	public void PlayBatteryExplode()
	{
		Sounds.PlaySound(Sounds.BatteryExplode);
	}

	public void PlayKiyomeruAppear()
	{
		Sounds.PlaySound(Sounds.KiyomeruAppear);
	}

	public void PlayKiyomeruRecharge()
	{
		Sounds.PlaySound(Sounds.KiyomeruRecharge);
	}

	public void PlayKiyomeruExplode()
	{
		Sounds.PlaySound(Sounds.KiyomeruExplode);
	}

	public void PlayDoubleBatteryAppear()
	{
		Sounds.PlaySound(Sounds.DoubleBatteryAppear);
	}

	public void PlayDoubleBatteryRecharge()
	{
		Sounds.PlaySound(Sounds.DoubleBatteryRecharge);
	}

	public void PlayDoubleBatteryExplode()
	{
		Sounds.PlaySound(Sounds.DoubleBatteryExplode);
	}

	public void PlayProtectionBatteryAppear()
	{
		Sounds.PlaySound(Sounds.ProtectionBatteryAppear);
	}

	public void PlayProtectionBatteryRecharge()
	{
		Sounds.PlaySound(Sounds.ProtectionBatteryRecharge);
	}

	public void PlayProtectionBatteryExplode()
	{
		Sounds.PlaySound(Sounds.ProtectionBatteryExplode);
	}

	/// <summary>
	/// Disappear exists only for the protection kind, so it is the only disappear call in this
	/// relay.
	/// </summary>
	public void PlayProtectionBatteryDisappear()
	{
		Sounds.PlaySound(Sounds.ProtectionBatteryDisappear);
	}
}
