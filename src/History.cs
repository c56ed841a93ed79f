/*
 * Opens a panel with the last item each side played, read from BattleField when opened, and raises
 * HistoryToggled with true on open and false on OK. Enable and Disable only change whether the
 * history button responds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class History : MonoBehaviour {

	public Button HistoryButton;
	public BattleField BattleField;
	public RectTransform On;
	public Button OkButton;

	public ItemDetailedView OpponentItem;
	public ItemDetailedView OwnItem;

	public event Action<bool> HistoryToggled;


	public void OpenHistory() {
		On.gameObject.SetActive(true);

		// Read once at open, so the panel is not refreshed while it stays open.
		OpponentItem.InitItemData(BattleField.OppLastItemPlayed);
		OwnItem.InitItemData(BattleField.OwnLastItemPlayed);

		RaiseHistoryToggled(true);
	}

	public void OkButtonClicked() {
		On.gameObject.SetActive(false);
		RaiseHistoryToggled(false);
	}

	public void Disable() {
		HistoryButton.interactable = false;
	}

	public void Enable() {
		HistoryButton.interactable = true;
	}

	private void RaiseHistoryToggled(bool on) {
		if (HistoryToggled != null) {
			HistoryToggled(on);
		}
	}
}
