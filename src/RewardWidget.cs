/*
 * Displays one reward: a details text, an icon that is shown and resized to its sprite's native
 * size, and a button whose clicks go to the given callbacks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RewardWidget : MonoBehaviour {

	public Text details;
	public Image icon;
	public Button button;

	public void SetDetails(string details)
	{
		this.details.text = details;
	}

	public void SetIcon(Sprite icon) 
	{
		this.icon.gameObject.SetActive(true);
		this.icon.sprite = icon;
		this.icon.SetNativeSize();
	}

	public void AddButtonClickListener(UnityAction callback)
	{
		button.onClick.AddListener(callback);
	}
}
