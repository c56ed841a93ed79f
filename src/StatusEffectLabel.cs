/*
 * Fills a label's title, description and sprite either from an item's status effect or from a
 * status effect directly.
 */
using UnityEngine;
using UnityEngine.UI;
using SystemScripts.Items;

public class StatusEffectLabel : MonoBehaviour {

	public Text TitleText;
	public Text DescriptionText;
	public StatusEffectSprite StatusEffectSprite;

	public void InitStatusEffectData(IItemData data) {
		SetTitle(data.StatusEffect.Name);
		SetDescription(data.getStatusEffectText());

		StatusEffectSprite.InitData(data.StatusEffect);
	}

	/// <summary>
	/// The second overload passes overrideDuration on to GetDescriptionText, while the first uses
	/// the item's own status-effect text.
	/// </summary>
	public void InitStatusEffectData(SystemScripts.Items.StatusEffect data, int overrideDuration = -1) {
		SetTitle(data.Name);
		SetDescription(data.GetDescriptionText(overwriteDuration: overrideDuration));

		StatusEffectSprite.InitData(data);
	}

	private void SetTitle(string value) {
		TitleText.text = value;
	}

	private void SetDescription(string value) {
		DescriptionText.text = value;
	}
}
