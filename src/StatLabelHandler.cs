/// <summary>
/// Stat label handler shows a value and a description for a stat (depends on inspector components provided)
/// It also calculates its total height.
/// </summary>
using UnityEngine;
using UnityEngine.UI;

public class StatLabelHandler : MonoBehaviour {

	public GameObject ValueLabel;
	public GameObject DescriptionLabel;

	private Text valueText;
	private Text descriptionText;

	// hasDescription is true when you set descriptionText. It is needed when the height is calculated.
	private bool hasDescription;

	/// <summary>
	/// The description stays hidden until SetDescriptionText is called.
	/// </summary>
	void Awake() 
	{
		valueText = ValueLabel.GetComponent<Text>();
		descriptionText = DescriptionLabel.GetComponent<Text>();
		DescriptionLabel.SetActive(false);
	}

	public void SetDisplayValue(string value) {
		valueText.text = value;
	}

	public void SetDescriptionText(string description) {
		DescriptionLabel.SetActive(true);
		descriptionText.text = description;
		hasDescription = true;
	}

	/// <summary>
	/// Height is the rect height plus, once a description was set, the text's preferred height; for
	/// example 40 plus 25 gives 65.
	/// </summary>
	public float GetTotalHeight() {
		float result = transform.ToRect().GetSize().y;

		if(hasDescription) 
		{
			result += descriptionText.preferredHeight;
		}

		return result;
	}
}
