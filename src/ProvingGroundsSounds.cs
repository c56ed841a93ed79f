/*
 * Starts the Ambient clip on the looping source in Start, after the inherited Awake has loaded the
 * mute setting.
 */
using UnityEngine;


public class ProvingGroundsSounds : Sounds
{
	public AudioClip SelectOpponent;
	public AudioClip FightTapped;
	public AudioClip Ambient;

	// Use this for initialization
	void Start () {
		if(Ambient != null)
		{
			PlaySoundLoop(Ambient);
		}
	}
}
