/*
 * Wraps four of its audio clips in parameterless methods that pass them to the inherited
 * PlaySound. RoundWon and RoundLost have no such method here.
 */
using UnityEngine;

public class BattleHatSounds : Sounds
{
    public AudioClip PortraitHovers;
    public AudioClip DoorOpens;
    public AudioClip DoorCloses;
    public AudioClip PortraitLands;
    public AudioClip RoundWon;
    public AudioClip RoundLost;

    void Start()
    {
    }

    public void PlayPortraitHovers()
    {
        PlaySound(PortraitHovers);
    }

    public void PlayPortraitLands()
    {
        PlaySound(PortraitLands);
    }

    public void PlayDoorOpens()
    {
        PlaySound(DoorOpens);
    }

    public void PlayDoorCloses()
    {
        PlaySound(DoorCloses);
    }
}
