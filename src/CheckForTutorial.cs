/*
 * Loads the movie scene while the tutorial should still show, otherwise the main scene.
 */
using UnityEngine;

public class CheckForTutorial : MonoBehaviour {

	void Start ()
	{
		if (Singleton<TipsService>.Instance.Tutorial_ShouldShow()) {
			Application.LoadLevel("MovieScene");
		} else {
			SceneLoader.LoadScene("MainScene");
		}
	}
}
