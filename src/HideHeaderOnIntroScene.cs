/*
 * Hides MainMenuHeader while SceneManager is NotLoaded or Intro, and shows it for any other state,
 * on each StateChanged event.
 */
using UnityEngine;

public class HideHeaderOnIntroScene : MonoBehaviour {
	public MainMenuHeader Header;
	public SceneManager SceneManager;

	// Use this for initialization
	void Start ()
	{
		SceneManager.StateChanged += OnSceneManagerStateChanged;
	}
	
	void OnDestroy() {
		SceneManager.StateChanged -= OnSceneManagerStateChanged;
	}

	void OnSceneManagerStateChanged (MainSceneState state) {
		Header.Hidden = (state == MainSceneState.NotLoaded || state == MainSceneState.Intro);
	}
}
