/*
 * Drives the ladder of encounter entries. SetProgress marks each entry Passed, Next or Locked
 * against the passed count. SetSelectionIndex moves the selection marker onto an entry and then
 * raises EncounterSelected with that index. Clicks animate the marker over 0.2 s and raise the
 * event only once the move completes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SystemScripts.Items;

public class EncounterLadder : MonoBehaviour {

	public GameObject[] encounters;
	public GameObject background;

	public Text progressText;
	public RectTransform selectionTransform;

	private int progress = 0;
	/// <summary>
	/// -1 means nothing is selected yet, so the first call always moves the marker and raises the
	/// event.
	/// </summary>
	private int selectionIndex = -1;

	public event Action<int> EncounterSelected;

	public void SetProgress(int progress) {
		this.progress = progress;
		// The label's total is fixed at 8, whatever the array length.
		progressText.text = progress + "/8";

		for (int i = 0; i < encounters.Length; i++) {
			GameObject currEncounter = encounters[i];
		
			EncounterState state = currEncounter.GetComponent<EncounterState>();
			// For example, progress 2 gives entries 0–1 Passed, entry 2 Next and the rest Locked.
			if (i < progress) {
				state.SetState(State.Passed);
			} else if (i == progress) {
				state.SetState(State.Next);
			} else {
				state.SetState(State.Locked);
			}
		}
	}

	public void SetSelectionIndex(int selectionIndex, bool shouldAnimate = false) {

		// Selecting the current index again does nothing, so the event never fires twice for the
		// same entry.
		if (this.selectionIndex != selectionIndex) {
			this.selectionIndex = selectionIndex;

			if (shouldAnimate) {
				selectionTransform.DOMoveY(encounters[selectionIndex].GetComponent<RectTransform>().position.y, 0.2f)
					.OnComplete(() => RaiseEncounterSelected());
			} else {
				selectionTransform.position = encounters[selectionIndex].GetComponent<RectTransform>().position;
				RaiseEncounterSelected();
			}
		}
	}
	public int GetSelectionIndex() {
		return selectionIndex;
	}

    void RaiseEncounterSelected() {
		if (EncounterSelected != null) {
			EncounterSelected(selectionIndex);
		}
    }

	public void OnEncounterClick(int index) {
		SetSelectionIndex(index, true);
	}

}
