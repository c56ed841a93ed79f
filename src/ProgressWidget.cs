/*
 * Scales a bar horizontally by Current over Goal and prints Current/Goal, or the translated word
 * complete once Current reaches Goal. It also updates in edit mode. Example: 3 of 5 gives an x
 * scale of 0.6 and the text 3/5.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressWidget : MonoBehaviour
{
    public Image ImgCurrent;
    public Text TxtProgress;
    public int Goal;
    public int Current;

    private void Update()
    {
        ImgCurrent.transform.localScale = new Vector3((float)Current / Goal, 1, 1);
        if (Current >= Goal)
        {
            TxtProgress.text = Localization.Translate("complete");
        }
        else
        {
            TxtProgress.text = string.Format("{0}/{1}", Current, Goal);
        }
    }
}
