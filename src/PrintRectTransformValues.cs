/*
 * Logs this object's RectTransform anchored position, offsets, anchors and size delta once at
 * Start, as one multi-line message between header lines; Update is empty.
 */
using UnityEngine;
using System.Text;

public class PrintRectTransformValues : MonoBehaviour
{
    void Start()
    {
        RectTransform rect = transform.ToRect();
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("== Rect transform of " + name + " ==");
        sb.AppendLine("anchoredPosition : " + rect.anchoredPosition.ToString());
        sb.AppendLine("offsetMax : " + rect.offsetMax.ToString());
        sb.AppendLine("offsetMin : " + rect.offsetMin.ToString());
        sb.AppendLine("anchorMax : " + rect.anchorMax.ToString());
        sb.AppendLine("anchorMin : " + rect.anchorMin.ToString());
        sb.AppendLine("sizeDelta : " + rect.sizeDelta.ToString());
        sb.AppendLine("============================");
        Debug.Log(sb.ToString());
    }

    void Update()
    {

    }
}
