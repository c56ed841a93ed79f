/*
 * Runs the character pick screen: at start it marks the player's own portrait as selected, then
 * unlocks selectors once the portrait service signals its portraits are ready. Clicking another
 * character plays a random voice clip, highlights it and opens the confirm panel, with OK enabled
 * only if it is unlocked; clicking the selected one closes the panel. OK moves the selection to
 * the highlighted character, sends the choice to the server, reports it to analytics and returns
 * to the main scene. highlightedCharacter is the state the click handlers share.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSceneUI : MonoBehaviour
{
    public CharacterSelector[] Characters;

    public Animator ConfirmationAnimator;

    public AudioSource Audio;

    public Button OkButton;

    private const string PARAM_SHOW_CONFIRM = "ShowConfirm";

    private HashSet<string> unlockedPortraits;

    /// <summary>
    /// Holds the highlighted selector, or the own selector set at start; OK reads its Character and
    /// the cancel paths call it without a null check.
    /// </summary>
    private CharacterSelector highlightedCharacter;
    private Character selectedCharacter;

    private System.Random Random;
    private CharacterSounds sounds;

    void Start()
    {
        Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "Start");

        // The seed is the millisecond part of the current time, 0 to 999; it only picks voice
        // clips.
        Random = new System.Random(DateTime.Now.TimeOfDay.Milliseconds);

        Character ownCharacter = Singleton<PortraitsService>.Instance.GetOwnPortrait();
        Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "Start ownCharacter = " + ownCharacter);

        selectedCharacter = ownCharacter;

        // Marks the own portrait's selector and makes it highlightedCharacter, so OK or Cancel
        // before any click has a target.
        SelectCharacter();

        // Unlocking waits for the portrait service's init signal, because UnlockedPortraits is
        // read only then.
        Singleton<PortraitsService>.Instance.PortraitsInit.Once((b) =>
        {
            Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "PortraitsInit true");

            UnlockCharacters();
        });

        sounds = FindObjectOfType<CharacterSounds>();
    }

    void UnlockCharacters()
    {
        Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "UnlockCharacters");

        unlockedPortraits = Singleton<PortraitsService>.Instance.UnlockedPortraits;

        foreach (CharacterSelector character in Characters)
        {
            // Matching uses the enum name; characters not in the set keep whatever lock state they
            // already had, since this loop only unlocks.
            if (unlockedPortraits.Contains(character.Character.ToString()))
            {
                Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "UnlockCharacters unlock character " + character.Name);

                character.SetLocked(false);
            }
        }
    }

    /// <summary>
    /// With false, the current selector loses its selected mark; OnOkClick calls this with false
    /// before changing selectedCharacter and with true after, so the old mark is cleared first. The
    /// loop stops at the first match.
    /// </summary>
    private void SelectCharacter(bool isSelected = true)
    {
        Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "SelectCharacter isSelected " + isSelected);

        foreach (CharacterSelector character in Characters)
        {
            if (character.Character == selectedCharacter)
            {
                Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "SelectCharacter characterSelector " + character.Name + " SetSelected " + isSelected);

                character.SetSelected(isSelected);

                if (isSelected)
                {
                    highlightedCharacter = character;
                    Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "SelectCharacter highlightedCharacter " + highlightedCharacter.Name);
                }

                break;
            }
        }
    }

    public void OnCharacterClick(CharacterSelector character)
    {
        Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnCharacterClick character " + character.Name);

        // Any playing clip stops before a random clip from Resources/voiceover/<character name>
        // plays; a character with no clips stays silent.
        Audio.Stop();

        var charactersAudios = Resources.LoadAll<AudioClip>("voiceover/" + character.Character.ToString());
        if (charactersAudios != null && charactersAudios.Length > 0)
        {
            AudioClip characterAudio = charactersAudios[Random.Next(charactersAudios.Length)];

            Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnCharacterClick PlayOneShot " + characterAudio.name);

            Audio.PlayOneShot(characterAudio);
        }

        // A character other than the selected one opens the confirm panel and takes the highlight
        // from the previous one.
        if (character.Character != selectedCharacter)
        {
            Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnCharacterClick character is not selectedCharacter");

            ConfirmationAnimator.SetBool(PARAM_SHOW_CONFIRM, true);

            // unlockedPortraits is set only in UnlockCharacters; until then every character counts as
            // locked.
            bool isUnlocked = unlockedPortraits != null && unlockedPortraits.Contains(character.Character.ToString());

            Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnCharacterClick isUnlocked = " + isUnlocked);

            OkButton.interactable = isUnlocked;

            if(highlightedCharacter != null)
            {
                Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnCharacterClick highlightedCharacter.SetHighlighted false");

                highlightedCharacter.SetHighlighted(false);
            }

            character.SetHighlighted(true);
            highlightedCharacter = character;
        }
        else
        {
            Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnCharacterClick character is selectedCharacter");

            // Clicking the already selected character just closes the panel.
            highlightedCharacter.SetHighlighted(false);
            ConfirmationAnimator.SetBool(PARAM_SHOW_CONFIRM, false);
        }
    }

    public void OnBackClick()
    {
        Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnBackClick");

        SceneLoader.LoadMainSceneTo(MainSceneState.Character);
    }

    public void OnOkClick()
    {
        Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnOkClick");

        if (sounds != null)
        {
            sounds.PlaySound(sounds.NewCharacterSelected);
        }

        SelectCharacter(false);

        // If nothing was clicked, this is the own selector from Start, so the same character is
        // sent again.
        selectedCharacter = highlightedCharacter.Character;

        SelectCharacter();

        var request = new ExtensionCommand("portraits.change_portrait");
        // The portrait is sent by its enum name; Enum.GetName returns null for a value not defined
        // in Character.
        request.Params.Add("portrait", Enum.GetName(typeof(Character), (int)selectedCharacter));

        Singleton<Server>.Instance.Send(request);

        // OnBackClick is scheduled 0.5 s later, so the analytics call below still runs in this
        // frame.
        this.Invoke(OnBackClick, 0.5f);

        Singleton<AnalyticsService>.Instance.PlayerChangedToCharacter(selectedCharacter.ToString());
    }

    public void OnCancelClick()
    {
        Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnCancelClick");

        if (sounds != null)
        {
            Singleton<Logger>.Instance.Log(LogTag.CharacterSelect, "OnCancelClick sound " + sounds.CancelSelection.name);

            sounds.PlaySound(sounds.CancelSelection);
        }

        // highlightedCharacter keeps its reference after the highlight is cleared.
        highlightedCharacter.SetHighlighted(false);
        ConfirmationAnimator.SetBool(PARAM_SHOW_CONFIRM, false);
    }
}
