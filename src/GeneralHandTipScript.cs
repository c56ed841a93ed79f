/*
 * Wraps a hand tip with an optional text box and click blocker under one wrapper object. ShowTip
 * turns on the wrapper and blocker, then starts the text box and the drag or tap hand animation.
 * OnShowCallback is raised when the text box finishes appearing. HideTip reverses these steps and
 * turns the wrapper off only after the text box hide completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GeneralHandTipScript : MonoBehaviour {
    public GameObject TipWrapper;
    public TextBoxScript Textbox;
    public GameObject ClickBlocker;
    public ContextualHandTip HandTip;    

    public event Action OnShowCallback;
    public event Action OnHideCallback;

    void Start() {
        TipWrapper.SetActive(false);
    }

    public void ShowDragTip() {
        ShowTip(true);
    }

    public void ShowTapTip() {
        ShowTip(false);
    }

    void ShowTip(bool isDrag) {
        TipWrapper.SetActive(true);

        if (ClickBlocker != null) {
            ClickBlocker.SetActive(true);
        }
        if (Textbox != null) {
            Textbox.Show().OnComplete(() => {
                if (OnShowCallback != null) {
                    OnShowCallback();
                }
            });
        }
        if (isDrag) {
            HandTip.ShowDragTip();
        } else {
            HandTip.ShowTapTip();
        }
    }

    public void HideTip() {
        HandTip.HideTip();
        if (ClickBlocker != null) {
            ClickBlocker.SetActive(false);
        }
        // Without a Textbox, the wrapper stays active and OnHideCallback is never raised.
        if (Textbox != null) {
            Textbox.Hide().OnComplete(() => {
                TipWrapper.SetActive(false);
                if (OnHideCallback != null) {
                    OnHideCallback();
                }
            });
        }
    }
}
