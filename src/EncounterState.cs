/*
 * Shows one of three images for an encounter's state. SetState activates the new image and hides
 * the one shown before, so at most one stays active.
 */
using DG.Tweening;
using UnityEngine;

public class EncounterState : MonoBehaviour {

	public State state;

	public GameObject passed;
	public GameObject next;
	public GameObject locked;

	private GameObject currImage;

	void Start() {
		passed.SetActive(false);
		next.SetActive(false);
		locked.SetActive(false);

		// The images are hidden, so no state is held: Locked always shows its image.
		state = State.None;
		SetState(State.Locked);
	}

	public void SetState(State state) {
		// Setting the same state again leaves the images untouched. State.None only updates the
		// field.
		if (this.state != state) {
			switch (state) {
				case State.Locked:
					NewImage(locked);
					break;
				case State.Next:
					NewImage(next);
					break;
				case State.Passed:
					NewImage(passed);
					break;
			}
			this.state = state;
		}
	}

	private void NewImage(GameObject newImage) {
		newImage.SetActive(true);
		if (currImage != null) {
			currImage.SetActive(false);
		}
		currImage = newImage;
	}
}
