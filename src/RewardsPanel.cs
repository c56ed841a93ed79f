/*
 * Shows which rewards an encounter offers. Each of the scrap, portrait and item panels is tinted
 * white when that reward is present and gray when it is absent. The scrap amount shows only when
 * it is positive.
 */
using UnityEngine;
using UnityEngine.UI;
using SystemScripts.Items;

public class RewardsPanel : MonoBehaviour {

	public Image scrapPanel;
	public Text scrapQuantity;
	public Image portraitPanel;
	public Image itemPanel;

	private ItemData item;
	private string portrait;
	private int scrap;

	public void SetReward(int scrap, string portrait, ItemData item)
	{
		this.scrap = scrap;
		this.portrait = portrait;
		this.item = item;

		// Zero or negative scrap counts as no scrap reward.
		scrapPanel.color = GetColorIfEnabled(scrap > 0);
		if (scrap > 0)
		{
			scrapQuantity.enabled = true;
			scrapQuantity.text = scrap.ToString();
		}
		else
		{
			scrapQuantity.enabled = false;
		}

		portraitPanel.color = GetColorIfEnabled(portrait != null);
		itemPanel.color = GetColorIfEnabled(item != null);
	}

	private Color GetColorIfEnabled(bool isEnabled)
	{
		return isEnabled ? Color.white : Color.gray;
	}
}
