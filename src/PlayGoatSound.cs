/*
 * Plays Sound once through AudioSource one second after Start.
 */
using UnityEngine;

public class PlayGoatSound : MonoBehaviour
{
    public AudioSource AudioSource;
    public AudioClip Sound;

    void Start()
    {
        this.Invoke( () =>
        {
            AudioSource.PlayOneShot( Sound );
        }, 1f );
    }
}
