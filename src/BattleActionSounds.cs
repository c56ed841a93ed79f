/*
 * Battle clips played through Sounds. Ambience goes to the looping source, not a one-shot.
 */
using UnityEngine;

public class BattleActionSounds : Sounds
{
	public AudioClip EnemyMove;
	public AudioClip ActivateHistory;
	public AudioClip DeactivateHistory;
	public AudioClip Ambience;

	public void PlayAmbience()
	{
		PlaySoundLoop(Ambience);
	}
}
