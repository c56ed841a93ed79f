/*
 * Sets a text box's text, then activates its game object and tweens its background in or out,
 * returning each tween so callers can chain it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TextBoxScript : MonoBehaviour
{
    public GameObject Background;
    public Text Text;

    public void SetText(string text)
    {
        Text.text = text;
    }

    public Tween Show()
    {
        this.gameObject.SetActive(true);

        return GenericAnimations.xDOShow(Background.transform);
    }

    public Tween ShowWithText(string text)
    {
        SetText(text);

        return Show();
    }

    public Tween Hide()
    {
        // The game object stays active after hiding; only the background is tweened.
        return GenericAnimations.xDOHide(Background.transform);
    }
}
