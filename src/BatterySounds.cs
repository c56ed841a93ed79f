/*
 * Holds the battery clips: four kinds with appear, recharge and explode slots each, plus
 * ProtectionBatteryDisappear. Playback comes from the Sounds base class, driven here by
 * BatterySoundsRelay.
 */
using UnityEngine;

public class BatterySounds : Sounds
{
	public AudioClip BatteryAppear;
	public AudioClip BatteryRecharge;
	public AudioClip BatteryExplode;
	public AudioClip KiyomeruAppear;
	public AudioClip KiyomeruRecharge;
	public AudioClip KiyomeruExplode;
	public AudioClip DoubleBatteryAppear;
	public AudioClip DoubleBatteryRecharge;
	public AudioClip DoubleBatteryExplode;
	public AudioClip ProtectionBatteryAppear;
	public AudioClip ProtectionBatteryRecharge;
	public AudioClip ProtectionBatteryExplode;
	public AudioClip ProtectionBatteryDisappear;
}
