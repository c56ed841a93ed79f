/*
 * Fills a holder with one label per status effect and keeps this object's height equal to the
 * holder's. Update polls the holder's height each frame and copies it on change, so layout changes
 * after Load are followed.
 */
using System.Collections.Generic;
using UnityEngine;
using SystemScripts.Items;

public class StatusEffectDetails : MonoBehaviour {

	public GameObject StatusLabelPrefab;
	public GameObject StatusLabelHolder;

	private float prevStatusLabelHolderHeight;

	void Start() {
		prevStatusLabelHolderHeight = StatusLabelHolder.transform.ToRect().GetHeight();
	}

	void Update() {
		var newHeight = StatusLabelHolder.transform.ToRect().GetHeight();

		if (newHeight != prevStatusLabelHolderHeight) {
			prevStatusLabelHolderHeight = newHeight;
			transform.ToRect().SetHeight(newHeight);
		}
	}

	public void Load(List<StatusEffectSprite> statusEffectSprites) {
		List<GameObject> children = new List<GameObject>();
		foreach (Transform prevChild in StatusLabelHolder.transform) {
			children.Add(prevChild.gameObject);
		}
		// Children are collected first and destroyed afterwards rather than while enumerating the
		// transform; Unity's Destroy takes effect at the end of the frame.
		children.ForEach(child => Destroy(child));

		foreach (StatusEffectSprite statusEffectSprite in statusEffectSprites) {
			GameObject statusLabel = Instantiate(StatusLabelPrefab);
			statusLabel.transform.SetParent(StatusLabelHolder.transform);
			// SetParent keeps world scale by default, so local scale is reset to one.
			statusLabel.transform.localScale = Vector3.one;

			StatusEffectLabel statusEffectLabel = statusLabel.GetComponent<StatusEffectLabel>();
			statusEffectLabel.InitStatusEffectData(statusEffectSprite.StatusEffectData, statusEffectSprite.Duration);
		}
	}
}
