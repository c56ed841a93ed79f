/*
 * Shows a loading overlay on the Canvas around scene changes: ShowLoading fades one in before
 * running the load callback, and Start in the new scene fades a fresh overlay out.
 */
using DG.Tweening;
using UnityEngine;

public class SceneLoaderBehavior : MonoBehaviour
{
	public GameObject LoadingPrefab;
	bool HasLoadingScreen = true;

	// Use this for initialization
	void Start()
	{
		if (!HasLoadingScreen)
		{
			return;
		}
		if (Application.loadedLevelName == "BattleScene") //exception for battle
		{
			return;
		}

		var canvas = GameObject.Find("Canvas");
		var loading = InstantiateLoadingAndAddToParent(canvas);

		loading.GetComponent<CanvasGroup>().DOFade(0f, 0.25f).OnComplete(() =>
		{
			if (loading != null)
			{
				// After the fade the overlay is detached from the Canvas rather than destroyed.
				loading.transform.parent = null;
			}
		});
	}

	public void ShowLoading(TweenCallback OnComplete)
	{
		if (!HasLoadingScreen)
		{
			OnComplete();
			return;
		}

		var canvas = GameObject.Find("Canvas");
		var loading = InstantiateLoadingAndAddToParent(canvas);

		var bgLoad = loading.GetComponent<CanvasGroup>();
		// Starting at alpha 0 makes the overlay fade in over 0.15 seconds before the callback
		// runs.
		bgLoad.alpha = 0;
		bgLoad.DOFade(1f, 0.15f).OnComplete(OnComplete);
	}

	GameObject InstantiateLoadingAndAddToParent(GameObject parent)
	{
		var loading = Instantiate(LoadingPrefab);
		loading.transform.SetParent(parent.transform);
		loading.transform.localScale = Vector3.one;
		var rectTr = loading.transform.ToRect();
		// Zero offsets and unit scale make the overlay fill its parent.
		rectTr.offsetMax = Vector2.zero;
		rectTr.offsetMin = Vector2.zero;
		return loading;
	}
}
