using System;
using UnityEngine;
using UnityEngine.UI;

public class OppSearch : MonoBehaviour
{
    public Button CancelButton;
    public Image Glow;
    public PortraitShuffle PortraitShuffle;

    private Animator animator;
    private ConsoleSounds sounds;

    void Start()
    {
        animator = GetComponent<Animator>();
        sounds = GetComponent<ConsoleSounds>();
    }

    public void Open()
    {
        animator.SetBool("Openned", true);
        sounds.PlayOpenConsole();
    }

    /// <summary>
    /// Disables cancel and the glow, then lets the portrait shuffle land on the found opponent
    /// before closing.
    /// </summary>
    public void OpponentFound(string portrait, Action onShuffleFinished)
    {
        sounds.PlayOpponentFound();
        CancelButton.interactable = false;
        Glow.enabled = false;
        PortraitShuffle.SetCharacter(portrait);
        // Handler is added on every call and never removed, so a second match in the same scene
        // closes the console and calls back for each added handler.
        PortraitShuffle.ShuffleFinished += () => {
            animator.SetBool("Openned", false);
            if (onShuffleFinished != null) {
                onShuffleFinished();
            }
        };
    }

    public void Close()
    {
        animator.SetBool("Openned", false);
        sounds.PlayOpenConsole();
    }

    public bool IsClosing()
    {
        var state = animator.GetCurrentAnimatorStateInfo(0);
        // Both states count as closing so Play2 stops the search sounds while the console shuts or
        // after a match is found.
        return state.IsName("Closing") || state.IsName("OpenAndFound");
    }
}
