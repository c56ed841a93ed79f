/*
 * Slides a bar down from the top of the scene's Canvas to show a bad connection, and back up when
 * hidden. The static shown flag is shared across instances, so an indicator in a newly loaded
 * scene reappears 0.1 s after Start.
 */
using UnityEngine;
using DG.Tweening;

public class ConnectionIndicator : MonoBehaviour {
	public GameObject ConnectionIndicatorPrefab;

	private GameObject canvas;
	private GameObject indicator;

	private static bool shown = false;

	void Start() {
		canvas = GameObject.Find ("Canvas");
		if (canvas == null) {
			Logger.Instance.LogError ("Canvas not found, cannot show ConnectionIndicator if needed!");
		}

		if (shown) {
			this.Invoke (() => {
				ShowIndicatorWithoutCheck();
			}, 0.1f);
		}
	}
		
	public Tween ShowIndicator() {
		// Returns null when already shown, so repeated calls start no new tween.
		if (shown)
			return null;
		shown = true;

		return ShowIndicatorWithoutCheck ();
	}

	private Tween ShowIndicatorWithoutCheck() {
		Logger.Instance.Log (LogTag.ConnectionHandler, "ConnectionIndicator.ShowIndicator()");

		if (indicator == null) {
			GameObject go = Instantiate (ConnectionIndicatorPrefab);
			indicator = go;

			RectTransform trans = go.transform.ToRect ();
			trans.SetParent (canvas.transform);
			trans.SetDefaultScale ();

			trans.anchorMin = new Vector2(0, 1);
			trans.anchorMax  = new Vector2(1, 1);
			// Stretched across the top, 50 units tall and placed 50 above its anchor, the bar
			// starts off-screen; the tween below slides it to 0.
			trans.anchoredPosition = new Vector2 (0, 50f);
			trans.sizeDelta = new Vector2 (0, 50f);
		}

		return indicator.transform.ToRect ().DOAnchorPos (new Vector2 (0f, 0f), 0.25f);
	}

	public Tween HideIndicator() {
		if (indicator == null || !shown)
			return null;

        shown = false;

        Logger.Instance.Log (LogTag.ConnectionHandler, "ConnectionIndicator.HideIndicator()");

		RectTransform trans = indicator.transform.ToRect ();
		// Slides the bar up by its own height, which moves it back off-screen.
		return trans.DOAnchorPos (new Vector2 (0f, trans.rect.height), 0.25f);
	}
}
