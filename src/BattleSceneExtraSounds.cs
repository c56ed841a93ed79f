/*
 * Two clip slots for the battle scene. Callers must pass them to PlaySound themselves.
 */
using UnityEngine;

public class BattleSceneExtraSounds : Sounds
{
	public AudioClip NotEnoughEnergy;
	public AudioClip Reload;
}
