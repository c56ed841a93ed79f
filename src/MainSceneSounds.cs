/*
 * Main-scene clips, each with a wrapper. Ambience goes to the looping source; every other clip
 * plays as an overlapping one-shot.
 */
using UnityEngine;

public class MainSceneSounds : Sounds
{
	public AudioClip ButtonClick;
	public AudioClip ScanForOpponent;
	public AudioClip Fight;
	public AudioClip Ambience;
	public AudioClip EnterCharacterScreen;
	public AudioClip EnterInventoryScreen;
	public AudioClip DenyProvingGroundsAccess;

	public void PlayButtonClick()
	{
		PlaySound(ButtonClick);
	}

	public void PlayScanForOpponent()
	{
		PlaySound(ScanForOpponent);
	}

	public void PlayFight()
	{
		PlaySound(Fight);
	}

	/// <summary>
	/// Swaps the looping source's clip to Ambience and restarts it, even if Ambience was already
	/// playing. A null Ambience leaves the current loop alone.
	/// </summary>
	public void PlayAmbienceLoop()
	{
		PlaySoundLoop(Ambience);
	}

	public void PlayEnterCharacterScreen()
	{
		PlaySound(EnterCharacterScreen);
	}

	public void PlayEnterInventoryScreen()
	{
		PlaySound(EnterInventoryScreen);
	}

	public void PlayDenyProvingGroundsAccess()
	{
		PlaySound(DenyProvingGroundsAccess);
	}
}
