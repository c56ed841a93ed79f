/*
 * Shows the status-effect details popup with an interaction blocker and hides them again, raising
 * PopupClose once for each object it actually hides. AllGameObjects is filled in Start, so
 * ClosePopup depends on Start having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SystemScripts.Items;

public class BattlePopupHolder : MonoBehaviour {

	public StatusEffectDetails StatusEffectDetails;
	public GameObject InteractionBlocker;

	public event Action<GameObject> PopupClose;

	private GameObject[] AllGameObjects;

	// Use this for initialization
	void Start() {
		AllGameObjects = new [] { StatusEffectDetails.gameObject, InteractionBlocker };
	}

	public void ShowStatusEffectInfo(List<StatusEffectSprite> statusEffectSprites) {
		StatusEffectDetails.gameObject.SetActive(true);
		StatusEffectDetails.Load(statusEffectSprites);

		InteractionBlocker.SetActive(true);
	}

	public void ClosePopup() {
		foreach (var popupObj in AllGameObjects) {
			// Inactive objects are skipped, so a repeated ClosePopup raises no further events.
			if (popupObj.activeSelf) {
				popupObj.SetActive(false);
				RaisePopupClose(popupObj);
			}
		}
	}

	private void RaisePopupClose(GameObject popup) {
		if (PopupClose != null)
			PopupClose(popup);
	}
}
