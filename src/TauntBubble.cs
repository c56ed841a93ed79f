/*
 * Pops up a speech bubble with the given text. It scales up from zero with an overshoot bounce,
 * holds for 3 s, shrinks away and then deactivates itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TauntBubble : MonoBehaviour
{
    public Text TauntText;

    private Sequence showAnim;

    public void ShowTauntBubble(string taunt)
    {
        gameObject.SetActive(true);
        TauntText.text = taunt;
        transform.localScale = Vector3.zero;

        // A bubble that is still playing is jumped to its end first, so its tweens stop before the
        // new sequence takes over the scale.
        if (showAnim != null && showAnim.IsPlaying())
            showAnim.Complete();

        showAnim = DOTween.Sequence();
        showAnim.Append(transform.DOScale(1.3f, 0.3f));
        showAnim.Append(transform.DOScale(0.8f, 0.1f));
        showAnim.Append(transform.DOScale(1.15f, 0.1f));
        showAnim.Append(transform.DOScale(1f, 0.1f));
        showAnim.AppendInterval(3);
        showAnim.Append(transform.DOScale(0f, 0.3f));
        showAnim.AppendCallback(()=>
        {
            gameObject.SetActive(false);
        });
    }
}
