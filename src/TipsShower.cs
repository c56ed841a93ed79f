/*
 * Creates a full-screen tip popup from the "TipWrapper" resource, parented under the scene object
 * named "Canvas", and shows the message in its text box. It returns the popup's clickable root, so
 * callers can add their own Clicked handlers to react when it is dismissed. Clicking the root
 * hides the text box, and the popup is destroyed once that hide completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipsShower : MonoBehaviour {
    public TextBoxScript TipTextBox;

    static public ClicableObject ShowTip(string message) {
        var canvas = GameObject.Find("Canvas").GetComponent<Canvas>();

        var root = CreateWrapper(canvas);

        var textBox = root.GetComponent<TipsShower>().TipTextBox;
        textBox.ShowWithText(message);

        root.GetComponent<ClicableObject>().Clicked += root.GetComponent<TipsShower>().HidePopup;
        return root.GetComponent<ClicableObject>();
    }

    static private GameObject CreateWrapper(Canvas canvas) {
        var go = (GameObject)Instantiate(Resources.Load("TipWrapper"));
        go.transform.SetParent(canvas.transform);

        var rt = go.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(0, 0);
        rt.offsetMin = new Vector2(0, 0);
        rt.offsetMax = new Vector2(0, 0);
        rt.SetDefaultScale();
        return go;
    }

    public void HidePopup() {
        TipTextBox.Hide().OnComplete(DestroyTip);
    }

    void DestroyTip() {
        Destroy(gameObject);
    }
}
