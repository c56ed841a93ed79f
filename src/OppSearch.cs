/*
 * Runs the opponent-search console, where an Animator bool named Openned opens and closes it and
 * sounds mark each step. When a match arrives, it locks Cancel, sets the portrait shuffle's target
 * and closes itself once the shuffle lands. Start must have cached the Animator and sounds before
 * any other call.
 */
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
    private Action shuffleFinished;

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

    public void OpponentFound(string portrait, Action onShuffleFinished)
    {
        sounds.PlayOpponentFound();
        CancelButton.interactable = false;
        Glow.enabled = false;
        PortraitShuffle.SetCharacter(portrait);
        // The previous match's handler goes, so only this match closes the console and calls back.
        PortraitShuffle.ShuffleFinished -= shuffleFinished;
        shuffleFinished = () => {
            animator.SetBool("Openned", false);
            if (onShuffleFinished != null) {
                onShuffleFinished();
            }
        };
        PortraitShuffle.ShuffleFinished += shuffleFinished;
    }

    public void Close()
    {
        animator.SetBool("Openned", false);
        sounds.PlayOpenConsole();
    }

    /// <summary>
    /// Play2 polls this every frame and stops its sounds while layer 0 is in either of these
    /// states.
    /// </summary>
    public bool IsClosing()
    {
        var state = animator.GetCurrentAnimatorStateInfo(0);
        return state.IsName("Closing") || state.IsName("OpenAndFound");
    }
}
