/*
 * Shows a one-time popup on the character screen and remembers it through a PlayerPrefs int key.
 * The popup appears while the key is missing, where GetInt returns the default -1. Clicking the
 * popup stores 1, so later Starts skip it. ResetTipsOnStartUp deletes the key first, which makes
 * the popup appear on every start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionTips : MonoBehaviour {
    public ClicableObject ClickBlocker;
    public TextBoxScript TipTextBox;

    public bool ResetTipsOnStartUp;
    const string CHARACTER_TIP = "character_screen_tip";

    void Start() {
        if (ResetTipsOnStartUp) {
            ResetStoredValues();
        }

        ClickBlocker.gameObject.SetActive(false);
        TipTextBox.gameObject.SetActive(false);

        if (PlayerPrefs.GetInt(CHARACTER_TIP, -1) < 0) {
            var clicable = TipsShower.ShowTip(Localization.Translate(
                "Character selection is purely \n" +
                "cosmetic change and does not \n" +
                "affect your battle experience!!!\n" +
                "For now ;)"
            ));
            clicable.Clicked += HideTip;
        }
    }

    void HideTip() {
        PlayerPrefs.SetInt(CHARACTER_TIP, 1);
    }

    public void ResetStoredValues() {
        PlayerPrefs.DeleteKey(CHARACTER_TIP);
    }
}
