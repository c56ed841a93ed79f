/*
 * Top bar that shows scrap and rank, and slides out of view when Hidden is set. The first scrap
 * value is set directly and later changes are animated. Taps on either widget switch SceneManager
 * to the shop or play screen unless Interactive is false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Sfs2X.Entities.Data;

public class MainMenuHeader : MonoBehaviour {

	public ScrapWidget ScrapWidget;
	public Text PlayerRank;
	public SceneManager SceneManager;

	private bool hidden = false;
	public bool Hidden {
		get {
			return hidden;
		}

		// Each assignment starts a tween, even when the value is unchanged.
		set {
			hidden = value;

			if (value) {
				Hide();
			} else {
				Show();
			}
		}
	}

	private bool interactivity = true;
	public bool Interactive {
		get {
			return interactivity;
		}
		set {
			interactivity = value;
		}
	}
	
	void Start () {
        var scrapProp = Singleton<EconomyService>.Instance.Scrap;
		
        // scrap data is coming async so we want to subscribe for it and auto animate header change after the intial
        scrapProp.Once(delegate(int scrap)
		{
			// Skips the work if the header was destroyed before the first scrap value arrived;
			// Unity's == treats a destroyed object as null.
			if(this == null || Equals(null))
				return;

			ScrapWidget.Scrap = scrap;
            scrapProp.Subscribe(OnScrapChanged);
		});

        Singleton<RankService>.Instance.CurrentRank.Subscribe(OnPlayerRankChanged); // will be triggered once now!
		// The rect height is how far Hide slides the header up.
		height = transform.ToRect().rect.height;
	}

	void OnDestroy() {
		// when destroying a scene we want to remove subscribtions so we dont have null reference exceptions
        Singleton<EconomyService>.Instance.Scrap.Unsubscribe(OnScrapChanged);
        Singleton<RankService>.Instance.CurrentRank.Unsubscribe(OnPlayerRankChanged);
	}

	public void ScrapWidgetTapped() {
		if (!Interactive) {
			return;
		}

		SceneManager.SetState (MainSceneState.Shop1, true);
	}

	public void RankWidgetTapped() {
		if (!Interactive) {
			return;
		}

		SceneManager.SetState (MainSceneState.Play2, true);
	}

	Tween showHideTween = null;
	float height;

	private void Hide() {
		// Kill(true) completes the running tween, so its OnComplete clears the field before the
		// new tween replaces it.
		if (showHideTween != null)
			showHideTween.Kill(true);

		showHideTween = transform.ToRect().DOAnchorPos(new Vector2(0f, height), 0.25f).OnComplete(delegate {
			showHideTween = null;
		});
	}

	private void Show() {
		if (showHideTween != null)
			showHideTween.Kill(true);

        showHideTween = transform.ToRect().DOAnchorPos(new Vector2(0f, 0f), 0.25f)
            .OnComplete(delegate
            {
                showHideTween = null;
            });
    }

    #region Event Handlers

    private void OnScrapChanged(int newScrap) {
		// Animates the difference, e.g. a widget at 100 with a new value of 130 animates +30.
		ScrapWidget.AnimateScrapChange(newScrap - ScrapWidget.Scrap);
	}

    private void OnPlayerRankChanged(Rank rank) {
		PlayerRank.text = rank.Num.ToString();
	}
    #endregion
}
