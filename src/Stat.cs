/*
 * Stores an integer in a UI Text, plain or with a trailing percent sign, and parses it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stat : MonoBehaviour
{
    public Text StatText;

    public Stat()
    {

    }

    public int GetStat()
    {
        string text = StatText.text;
        // One trailing % is stripped before parsing, so 70% reads as 70.
        if (text[text.Length - 1] == '%')
            return int.Parse(text.Substring(0, text.Length - 1));
        else
            return int.Parse(text);
    }

    public void SetStat(int value)
    {
        StatText.text = value.ToString();
    }

    public void SetStatPercent(int value)
    {
        StatText.text = value + "%";
    }
}
