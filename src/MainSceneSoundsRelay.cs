/*
 * Exposes only PlayScanForOpponent, which delegates to the MainSceneSounds wrapper.
 */
using UnityEngine;

public class MainSceneSoundsRelay : MonoBehaviour {

	public MainSceneSounds Sounds;
	
	public void PlayScanForOpponent()
	{
		Sounds.PlayScanForOpponent();
	}
}
