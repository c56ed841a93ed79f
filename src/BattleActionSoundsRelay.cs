/*
 * Forwards three BattleActionSounds clips to PlaySound. Ambience has no method here; PlayAmbience
 * starts it.
 */
using UnityEngine;

public class BattleActionSoundsRelay : MonoBehaviour {

	public BattleActionSounds Sounds;
	
	public void PlayEnemyMove()
	{
		Sounds.PlaySound(Sounds.EnemyMove);
	}

	public void PlayActivateHistory()
	{
		Sounds.PlaySound(Sounds.ActivateHistory);
	}

	public void PlayDeactivateHistory()
	{
		Sounds.PlaySound(Sounds.DeactivateHistory);
	}
}
