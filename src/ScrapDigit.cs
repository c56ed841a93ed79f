/*
 * Exposes the digit shown in its text label as an int.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrapDigit : MonoBehaviour {

	public Text DigitText;
	public int Digit
	{
		get { return int.Parse(DigitText.text); }
		set { DigitText.text = value.ToString(); }
	}

}
