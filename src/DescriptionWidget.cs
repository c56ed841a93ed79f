/*
 * Shows a text popup that scales in over 0.2 s, stays for 3 s and scales out over 0.2 s. It then
 * deactivates and runs an optional callback, with a DOTween sequence held in anim driving each
 * phase.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DescriptionWidget : MonoBehaviour
{
    public Text DescriptionText;
    private Sequence anim;

    public string Description {
        get { return DescriptionText.text; }
    }

    public bool IsShown { get; set; }

    public void Show(string description, Action onComplete = null)
    {
        // Finishing the running sequence first keeps two sequences from scaling the same transform
        // at once.
        if (IsShown) {
            anim.Complete();
        }

        IsShown = true;
        gameObject.SetActive(true);
        DescriptionText.text = description;
        gameObject.transform.localScale = new Vector3(0, 0, 0);
        anim = DOTween.Sequence();
        anim.Append(transform.DOScale(1, 0.2f));
        anim.AppendInterval(3);
        anim.AppendCallback(() => Hide(onComplete));
    }

    public void Hide(Action onComplete = null)
    {
        anim.Complete();
        gameObject.SetActive(true);
        anim = DOTween.Sequence();
        anim.Append(transform.DOScale(0, 0.2f));
        anim.AppendCallback(() => {
            // IsShown drops only here, so during the 0.2 s shrink it still reads true.
            IsShown = false;
            gameObject.SetActive(false);
            if (onComplete != null) onComplete();
        });
    }
}
