/*
 * Base for every sound bank here. One source plays overlapping one-shots, and a second source
 * holds a single swapped clip. A shared static mute flag, loaded from PlayerPrefs, is applied to
 * both sources every frame.
 */
using UnityEngine;

public class Sounds : MonoBehaviour {

	public AudioSource AudioSource;
	public AudioSource LoopingAudioSource;

	/// <summary>
	/// Static, so one value governs all Sounds instances. Each source picks up a change on its next
	/// Update.
	/// </summary>
	public static bool mute;

	private void Awake()
	{
		// Runs in each instance's Awake, so every new component resets mute to the saved pref. A
		// missing key means unmuted.
		mute = (PlayerPrefs.HasKey("mute")) ? (PlayerPrefs.GetInt("mute") != 0) : false;
	}

	private void Update()
	{
		if (AudioSource != null)
			AudioSource.mute = mute;

		if (LoopingAudioSource != null)
			LoopingAudioSource.mute = mute;
	}

	public void PlaySound(AudioClip sound)
	{
		if (sound != null && AudioSource != null)
			AudioSource.PlayOneShot(sound);
	}

	public void StopSounds()
	{
		AudioSource.Stop();
	}

	public void PlaySoundLoop(AudioClip sound)
	{
		// A null clip keeps whatever is already playing. The code never sets loop, so looping
		// depends on the source's own settings.
		if (sound != null)
		{
			LoopingAudioSource.Stop();
			LoopingAudioSource.clip = sound;
			LoopingAudioSource.Play();
		}
	}
}
