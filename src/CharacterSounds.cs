/*
 * Two character-selection clip slots. Nothing here plays them; callers use PlaySound.
 */
using UnityEngine;



public class CharacterSounds : Sounds
{
	public AudioClip NewCharacterSelected;
	public AudioClip CancelSelection;
}
