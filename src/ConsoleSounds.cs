/*
 * Console clips, with wrappers that play each one as a one-shot through the inherited PlaySound.
 */
using UnityEngine;

public class ConsoleSounds : Sounds
{
	public AudioClip OpenPlayConsole;
	public AudioClip OpponentFound;

	public void PlayOpenConsole()
	{
		PlaySound(OpenPlayConsole);
	}

	public void PlayOpponentFound()
	{
		PlaySound(OpponentFound);
	}
}
