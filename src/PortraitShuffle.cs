/*
 * Spins a portrait around its vertical axis every frame, swapping to the next sprite whenever it
 * turns edge-on so the change is hidden. After SetCharacter, each swap divides RotationSpeed by
 * DecelerationFactor. Once the speed is under StoppingSpeed, the next edge-on turn shows the goal
 * sprite, and the next return to face-on raises ShuffleFinished and disables the component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PortraitShuffle : MonoBehaviour
{
    public event Action ShuffleFinished;

    public Image Portrait;
    public Sprite[] CharacterPortraits;
    public int RotationSpeed = 1500;
    public int StoppingSpeed = 150;
    public float DecelerationFactor = 1.5f;

    private PortraitShuffleSounds sounds;
    private int portraitIndex;
    private string goalCharacter;
    private bool shouldSlowDown;
    private bool shouldStop;

    private void Start()
    {
        sounds = GetComponent<PortraitShuffleSounds>();
        portraitIndex = 0;
        Portrait.sprite = CharacterPortraits[portraitIndex];
    }

    private void Update()
    {
        var oldAngle = Portrait.transform.localEulerAngles.y;
        Portrait.transform.Rotate(Vector3.up * RotationSpeed * Time.deltaTime);
        var newAngle = Portrait.transform.localEulerAngles.y;

        // Face-on is detected when the 0–360 angle wraps, e.g. 355 to 10. Edge-on is detected when
        // the angle plus 90, taken mod 180, wraps, which happens when passing 90 or 270; e.g. 85
        // to 95 gives 175 then 5.
        if (shouldStop && hasFlippedFront(oldAngle, newAngle))
        {
            RaiseShuffleFinished();
            enabled = false;
        }
        else if (hasFlippedSideways(oldAngle, newAngle))
        {
            sounds.PlayFlip();
            // With the field values as declared, the speeds run 1500, 1000, 666, 444, 296, 197 and
            // 131. The int cast truncates each step, and 131 is the first speed under 150.
            if (RotationSpeed < StoppingSpeed)
            {
                foreach (var portrait in CharacterPortraits)
                {
                    // The goal must equal a sprite's name in CharacterPortraits for the spin to
                    // stop.
                    if (portrait.name.Equals(goalCharacter))
                    {
                        Portrait.sprite = portrait;
                        shouldStop = true;
                        break;
                    }
                }
            }
            else
            {
                portraitIndex++;
                if (portraitIndex >= CharacterPortraits.Length)
                {
                    portraitIndex = 0;
                }
                Portrait.sprite = CharacterPortraits[portraitIndex];
                if (shouldSlowDown)
                {
                    RotationSpeed = (int)(RotationSpeed / DecelerationFactor);
                }
            }
        }
    }

    private bool hasFlippedFront(float prevAngle, float currAngle)
    {
        return (translate(prevAngle, 0, 360) > translate(currAngle, 0, 360));
    }

    private bool hasFlippedSideways(float prevAngle, float currAngle)
    {
        return translate(prevAngle, 90, 180) > translate(currAngle, 90, 180);
    }

    /// <summary>
    /// maps and angle to the interval [0, range>
    /// </summary>
    private float translate(float angle, float offset, float range)
    {
        return (angle + offset) % range;
    }

    private void RaiseShuffleFinished()
    {
        if (ShuffleFinished != null)
        {
            ShuffleFinished();
        }
    }

    public void SetCharacter(string character)
    {
        shouldSlowDown = true;
        goalCharacter = character;
    }
}
